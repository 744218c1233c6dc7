/*
 * Extends a Job with the lists of applicants and performers attached to it, plus an approval flag
 * and a numeric action code.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class JobDetailLite : Job
    {
        /// <summary>
        /// Set compares references, so editing the Applicants or Performers list in place raises no
        /// PropertyChanged; assign a new list to notify listeners.
        /// </summary>
        private List<ApplicantLite> _applicants;
        [DataMember]
        public List<ApplicantLite> Applicants
        {
            get { return _applicants; }
            set { Set(() => Applicants, ref _applicants, value); }
        }
        private List<PerformerLite> _performers;
        [DataMember]
        public List<PerformerLite> Performers
        {
            get { return _performers; }
            set { Set(() =>Performers , ref _performers, value); }
        }
        /// <summary>
        /// Approve and ActionPerformed carry no DataMember attribute.
        /// </summary>
        private bool _approve;

        public bool Approve
        {
            get { return _approve; }
            set { Set(() => Approve, ref _approve, value); }
        }

        private int _actionPerformed;

        public int ActionPerformed
        {
            get { return _actionPerformed; }
            set { Set(() => ActionPerformed, ref _actionPerformed, value); }
        }
    }
}
