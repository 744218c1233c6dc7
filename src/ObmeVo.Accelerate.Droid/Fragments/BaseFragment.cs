/*
 * Runs a fragment's resume work only with a network connection. OnResume checks connectivity and
 * calls the overridable OnAccelerateResumeSuccess at once when connected. When offline, it awaits
 * the shared connectivity dialog and calls the hook only if that dialog returns OK.
 */
using Android.OS;
using Android.Support.V4.App;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Droid.Platform;
using Plugin.Connectivity;

namespace ObmeVo.Accelerate.Droid.Fragments
{
    public class BaseFragment : Fragment
    {
        public async override void OnResume()
        {
            base.OnResume();
            if (!CrossConnectivity.Current.IsConnected)
            {
                // The dialog helper returns NO without showing anything if a connectivity dialog
                // is already open, so this fragment's hook is then not called.
                DialogResult dialogResult = await Utilities.DisplayNetworkConnectivityDialog(Activity);
                if (dialogResult == DialogResult.OK)
                    OnAccelerateResumeSuccess();
            }
            else
                OnAccelerateResumeSuccess();
        }
        /// <summary>
        /// Empty here; subclasses put the work that needs a connection in it.
        /// </summary>
        public virtual void OnAccelerateResumeSuccess()
        {

        }

    }
}
