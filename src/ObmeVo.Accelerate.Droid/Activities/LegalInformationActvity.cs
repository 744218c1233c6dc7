/*
 * Shows a portrait screen of legal-information cards. Taps on the cards go to the legal view model
 * for navigation, and the Up/Home action goes back through the same view model. The view model is
 * fetched from App.Locator on each access, so the activity keeps no state of its own apart from a
 * cached content view.
 */
using Android.App;
using Android.Content.PM;
using Android.Support.V7.Widget;
using Android.Views;
using ObmeVo.Accelerate.Core.ViewModel;
using JimBobBennett.MvvmLight.AppCompat;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Views;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using GalaSoft.MvvmLight;

namespace ObmeVo.Accelerate.Droid.Activities
{
    /// <summary>
    /// Legal information actvity.
    /// </summary>
    [Activity(Label = "Legal Information", ScreenOrientation = ScreenOrientation.Portrait,MainLauncher = false)]
    public class LegalInformationActvity : BaseActivity
{
    private View currentView;
    /// <summary>
    /// On the first read, finds the window's content view and caches it in currentView, so later
    /// reads skip the lookup.
    /// </summary>
    public View CurrentView
    {
        get
        { return currentView ?? (currentView = FindViewById(Android.Resource.Id.Content)); }
    }


    protected override void OnCreate(Android.OS.Bundle savedInstanceState) {
      base.OnCreate(savedInstanceState);
      CardView btnCopyrights = FindViewById<CardView>(Resource.Id.Copyrightscardview);
      // The lambdas read _LegalViewModel when the click happens, so each tap goes to whatever
      // instance App.Locator returns at that moment.
      btnCopyrights.Click += (s, e) => {_LegalViewModel.NavigateToCopyright(); };
      CardView securitypolicy = FindViewById<CardView>(Resource.Id.securitypolicycardview);
      securitypolicy.Click += (s, e) => {_LegalViewModel.NavigateToSecurityPolicy(); };
    }

    protected override int LayoutResource => Resource.Layout.legalInformationLayout;
    public LegalViewModel _LegalViewModel {
      get { return App.Locator.LegalViewModel; }
    }
    protected override void SetPlatformParametersOnViewModel()
      {
        // Gives this activity to the view model as the Active Directory library's platform
        // parameters, so any interactive sign-in it starts can show its UI from this screen.
        _LegalViewModel.PlatformParameters=new PlatformParameters (this);

        }

                public AppCompatNavigationService NavigationService
    {
      get { return (AppCompatNavigationService)ServiceLocator.Current.GetInstance<INavigationService>(); }
    }
    public override bool OnOptionsItemSelected(IMenuItem item) {
      switch (item.ItemId)
      {
        // Respond to the action bar's Up/Home button
        case Android.Resource.Id.Home:
          // Returning true marks the Home press as handled; every other item falls through to the
          // base class.
          _LegalViewModel.GoBack();
          return true;
        
        default:
          return base.OnOptionsItemSelected(item);
      }
    }
    public void Copyrights_click()
    {
      
        
    }

  }
}
