/*
 * Sets up the Android side of an MVVM Light app once, from the static constructor, before any App
 * member is first used. It maps string navigation keys to activity types in an AppCompat
 * navigation service and hands that service to the shared ViewModelLocator. It then binds logger
 * and dialog interfaces to platform classes in the default SimpleIoc container. The locator is
 * created lazily and shared by every caller.
 */
using JimBobBennett.MvvmLight.AppCompat;

using GalaSoft.MvvmLight.Ioc;
using ObmeVo.Accelerate.Core;
using ObmeVo.Accelerate.Contracts.Platform;
using Android.Views;

namespace ObmeVo.Accelerate.Droid
{
    public static class App
    {
        /// <summary>
        /// Navigation is configured first, so the locator already exists and holds the navigation
        /// service before the platform services are registered.
        /// </summary>
        static App()
        {
            ConfigureNavigationKeys();
            RegisterPlatformSpecificServices();
        }

        static ViewModelLocator _locator;
        /// <summary>
        /// Callers navigate by these exact key strings, so renaming a key here without renaming it
        /// where it is used breaks that navigation.
        /// </summary>
        private static void ConfigureNavigationKeys()
        {
            var navigationService = new AppCompatNavigationService();
            navigationService.Configure("Main", typeof(Activities.MainActivity));
            navigationService.Configure("Splash", typeof(Activities.SplashActivity));
            navigationService.Configure("WorkSearchActivity", typeof(Activities.WorkSearchActivity));
            navigationService.Configure("WorkCreatedByMeActivity", typeof(Activities.WorkCreatedByMeActivity));
            navigationService.Configure("WorkSearchFilterActivity", typeof(Activities.WorkSearchFilterActivity));
            navigationService.Configure("PostWorkActivity", typeof(Activities.PostWorkActivity));
            navigationService.Configure("Skills", typeof(Activities.SkillsandInterestActivity));
            navigationService.Configure("MarketPlace", typeof(Activities.MarketPlaceActivity));
            navigationService.Configure("HaveYourSay", typeof(Activities.HaveYourSayActivity));
            navigationService.Configure("ShortlistPerformer", typeof(Activities.ShortlistPerfomerActivity));
            navigationService.Configure("WorkDetails", typeof(Activities.WorkDetailsActivity));
            navigationService.Configure("UserNotificationActivity", typeof(Activities.UserNotificationActivity));
            navigationService.Configure("UnAuthorizedUserActivity", typeof(Activities.UnAuthorizedUserActivity));
            navigationService.Configure("LegalInformationActvity", typeof(Activities.LegalInformationActvity));
            navigationService.Configure("CopyrightActivity", typeof(Activities.CopyrightActivity));
            navigationService.Configure("SecurityPolicy", typeof(Activities.SecurityPolicyActivity));
            navigationService.Configure("HowItWorksActivity", typeof(Activities.HowItWorksActivity));
            navigationService.Configure("WorkAppliedActivity", typeof(Activities.WorkAppliedActivity));

            // Reading Locator here creates the ViewModelLocator on first use, which happens during
            // static construction.
            Locator.RegisterNavigationService(navigationService);
        }

        public static void RegisterPlatformSpecificServices()
        {
            // Each Register call binds an interface to its implementing class in the container, so
            // resolving the interface yields the Android class.
            SimpleIoc.Default.Register<ILogger, Platform.PlatformLogger>();
            SimpleIoc.Default.Register<GalaSoft.MvvmLight.Views.IDialogService, GalaSoft.MvvmLight.Views.DialogService>();
            // This generic dialog contract is separate from the MvvmLight one above and is
            // parameterised on Android View.
            SimpleIoc.Default.Register<IDialogService<View>, Services.DriodDialogService>();
        }


        public static ViewModelLocator Locator
        {
            get
            {
                // The first reader builds the single instance, and every later caller gets that
                // same locator.
                if (_locator == null)
                {
                    _locator = new ViewModelLocator();
                }
                return _locator;
            }
        }
    }
}
