/*
 * Configures HockeyApp crash reporting to attach the user's stored e-mail and to upload crash
 * reports without asking.
 */
using HockeyApp;
using ObmeVo.Accelerate.Core.Helpers;

namespace ObmeVo.Accelerate.Droid.Platform
{
    public class AccelerateCrashManagerListner : CrashManagerListener
    {
        public override string Contact { get { return Settings.Email; } }

        public override bool ShouldAutoUploadCrashes()
        {
            return true;
        }
    }
}
