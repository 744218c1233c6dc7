/*
 * Shows a fixed security policy text read from the securitypolicytext string resource. Tapping
 * Home in the action bar calls GoBack on the shared SecurityPolicyViewModel.
 */
using Android.OS;
using Android.Views;
using ObmeVo.Accelerate.Core.ViewModel;
using JimBobBennett.MvvmLight.AppCompat;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Android.App;
using Android.Widget;
using Android.Content.PM;


namespace ObmeVo.Accelerate.Droid.Activities
{
    [Activity(Label = "Security Policy",
        ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false)]
    public class SecurityPolicyActivity : BaseActivity
    {
        protected override int LayoutResource => Resource.Layout.securitypolicy;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The text is read through CurrentActivity.BaseContext, not through this activity.
            FindViewById<TextView>(Resource.Id.txtdportfolio).Text = CurrentActivity.BaseContext.GetString(Resource.String.securitypolicytext);
        }

        public SecurityPolicyViewModel _SecurityPolicyViewModel
        {
            get { return App.Locator.SecurityPolicyViewModel; }
        }

        /// <summary>
        /// Hands this activity to the view model as its PlatformParameters.
        /// </summary>
        protected override void SetPlatformParametersOnViewModel()
        {
            _SecurityPolicyViewModel.PlatformParameters = new PlatformParameters(this);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                _SecurityPolicyViewModel.GoBack();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
