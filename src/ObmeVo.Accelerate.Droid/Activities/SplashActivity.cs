/*
 * Starting screen with no layout. It registers HockeyApp on create, and once the base reports a
 * successful resume it starts loading the user profile. When the load command becomes executable
 * again, it navigates according to the profile's Access flag and finishes itself. The load handler
 * is removed on pause.
 */
using Android.App;
using Android.Content.PM;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Platform;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Views;
using System;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using GalaSoft.MvvmLight;

namespace ObmeVo.Accelerate.Droid.Activities
{
    /// <summary>
    /// Splash activity.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/SplashTheme")]
    public class SplashActivity : BaseActivity
{
    // We don't need to declare a layout.
    protected override int LayoutResource => -1;
    public SplashViewModel SplashViewModel
    {
        get { return App.Locator.SplashViewModel; }
    }
    protected override void SetPlatformParametersOnViewModel() {
              SplashViewModel.PlatformParameters=new Microsoft.IdentityModel.Clients.ActiveDirectory.PlatformParameters (this);
                  }
    protected override void OnCreate(Android.OS.Bundle savedInstanceState) {
      base.OnCreate(savedInstanceState);
      Utilities.RegisterHockeyApp(this, this);
    }
    /// <summary>
    /// Runs on every CanExecuteChanged but acts only once the command can execute; Finish then
    /// removes the splash from the back stack.
    /// </summary>
    void OnLoadProfileExecuteChanged(object sender, EventArgs e) {
      if (SplashViewModel.LoadUserProfileCommand.CanExecute(false)) {
        if (SplashViewModel.UserProfile.Access)
          SplashViewModel.Navigate();
        else
          SplashViewModel.NavigateToUnAuthorize();
        this.Finish();
      }
    }
    protected override void OnAccelerateResumeSuccess() {
      base.OnAccelerateResumeSuccess();
      // Attached before Execute so a change raised during the call is still seen.
      SplashViewModel.LoadUserProfileCommand.CanExecuteChanged += OnLoadProfileExecuteChanged;
      SplashViewModel.LoadUserProfileCommand.Execute(true);
    }

    protected override void OnPause() {
      base.OnPause();
      SplashViewModel.LoadUserProfileCommand.CanExecuteChanged -= OnLoadProfileExecuteChanged;
    }
  }
}
