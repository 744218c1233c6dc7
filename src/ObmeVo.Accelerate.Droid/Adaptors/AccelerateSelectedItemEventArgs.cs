/*
 * Carries a tapped work card's job id and the work-list type of the list it belongs to.
 */
using System;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class AccelerateSelectedItemEventArgs : EventArgs
    {
        public string JobId { get; set; }
        public string WorkListType { get; set; }
    }
}
