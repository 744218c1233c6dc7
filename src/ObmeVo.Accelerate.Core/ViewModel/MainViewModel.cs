/*
 * Backs the main menu screen. Navigate maps a menu position to a page key on the navigation
 * service that comes from the base class. NavigateToNotification opens the notifications page with
 * a given list, and ProfilePictureUrl builds the profile picture endpoint address. The class keeps
 * no state of its own; each action is a direct call on the navigation service.
 */
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using System.Collections.ObjectModel;
using ObmeVo.Accelerate.Contracts.Entities;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MainViewModel"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="authorizationService">The authorization service.</param>
        public MainViewModel(ILogger logger, GalaSoft.MvvmLight.Views.INavigationService navigationService, IAuthorizationService authorizationService)
            : base(logger, navigationService, authorizationService)
        {

        }

        /// <summary>
        /// Recomputed on every read, so a change to ACCELERATE_API_URL takes effect on the next
        /// access; the base is used verbatim with no slash trimming, so a base of "B" gives
        /// "B/Authorization/GetProfilePicture".
        /// </summary>
        public string ProfilePictureUrl
        {
            get
            {
                // ACCELERATE_API_URL, when set, points the picture at that service.
                return string.Format("{0}/Authorization/GetProfilePicture", System.Environment.GetEnvironmentVariable("ACCELERATE_API_URL") ?? "https://accelerate-proxy.example/accelerate/api/api");
            }
        }

        /// <summary>
        /// Navigates the specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        public void Navigate(int position)
        {
            // Each NavigationMenuIndexKeys constant selects exactly one page key; the constants
            // can serve as case labels only because they are compile-time constants.
            switch (position)
            {
                case Constants.NavigationMenuIndexKeys.AllWork:
                    _navigationService.NavigateTo("WorkSearchActivity");
                    break;
                case Constants.NavigationMenuIndexKeys.WorkCreatedByMe:
                    _navigationService.NavigateTo("WorkCreatedByMeActivity");
                    break;
                case Constants.NavigationMenuIndexKeys.PostNewWork:
                    _navigationService.NavigateTo("PostWorkActivity");
                    break;
                case Constants.NavigationMenuIndexKeys.Skills:
                    _navigationService.NavigateTo("Skills");
                    break;
                case Constants.NavigationMenuIndexKeys.MarketPlace:
                    _navigationService.NavigateTo("MarketPlace");
                    break;
                case Constants.NavigationMenuIndexKeys.HaveYourSay:
                    _navigationService.NavigateTo("HaveYourSay");
                    break;
                case Constants.NavigationMenuIndexKeys.LegalInformation:
                    _navigationService.NavigateTo("LegalInformationActvity");
                    break;
                case Constants.NavigationMenuIndexKeys.HowItWorks:
                    _navigationService.NavigateTo("HowItWorksActivity");
                    break;
                case Constants.NavigationMenuIndexKeys.WorkApplied:
                    _navigationService.NavigateTo("WorkAppliedActivity");
                    break;
                // Any position not listed, including an out-of-range index, falls back to the main
                // page.
                default:
                    _navigationService.NavigateTo("Main");
                    break;

            }

        }

        /// <summary>
        /// Navigates to notification.
        /// </summary>
        /// <param name="userNotifications">The user notifications.</param>
        public void NavigateToNotification(ObservableCollection<UserNotificationLite> userNotifications)
        {
            // A null or empty list does nothing, so the notifications page opens only when there
            // is something to show; the list itself is passed as the navigation parameter.
            if (userNotifications != null && userNotifications.Count > 0)
            {
                _navigationService.NavigateTo("UserNotificationActivity", userNotifications);
            }
        }

    }
}
