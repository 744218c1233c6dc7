/*
 * No-access screen: shows the UnauthorizedUser layout and gives its view model this activity as
 * the Active Directory library's platform parameters. It also exposes the app's navigation
 * service, cast to the AppCompat implementation.
 */
using Android.App;
using Android.Widget;
using ObmeVo.Accelerate.Core.ViewModel;
using JimBobBennett.MvvmLight.AppCompat;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Views;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using GalaSoft.MvvmLight;

namespace ObmeVo.Accelerate.Droid.Activities
{
	/// <summary>
	/// Unauthorized user activity.
	/// </summary>
	[Activity (Label = "No Access")]
	public class UnAuthorizedUserActivity : BaseActivity
    {
        protected override void OnCreate(Android.OS.Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
           var lblMessage = FindViewById<TextView>(Resource.Id.lblUnauthorizedMsg);
        }

        protected override int LayoutResource => Resource.Layout.UnauthorizedUser;

        /// <summary>
        /// Read from App.Locator on each access rather than stored.
        /// </summary>
        public UnAuthorizedViewModel UnAuthorizedViewModel {   
            get { return App.Locator.UnAuthorizedViewModel; }
        }

        protected override void SetPlatformParametersOnViewModel()
        {
            UnAuthorizedViewModel.PlatformParameters=new PlatformParameters (this);
        }

        public AppCompatNavigationService NavigationService
        {
            // The cast throws InvalidCastException if the registered INavigationService is some
            // other type.
            get { return (AppCompatNavigationService)ServiceLocator.Current.GetInstance<INavigationService>(); }
        }
    }
}
