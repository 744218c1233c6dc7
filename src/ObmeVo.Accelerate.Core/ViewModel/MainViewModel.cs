using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using System.Collections.ObjectModel;
using ObmeVo.Accelerate.Contracts.Entities;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    /// <summary>
    /// View model for the main menu; it maps menu positions to pages.
    /// </summary>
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
            // Positions are fixed menu indices and are not contiguous: 8 has no case, and any
            // unlisted value, including 8, 0 or a negative number, goes to Main.
            switch (position)
            {
                case 1:
                    _navigationService.NavigateTo("WorkSearchActivity");
                    break;
                case 2:
                    _navigationService.NavigateTo("WorkCreatedByMeActivity");
                    break;
                case 3:
                    _navigationService.NavigateTo("PostWorkActivity");
                    break;
                case 4:
                    _navigationService.NavigateTo("Skills");
                    break;
                case 7:
                    _navigationService.NavigateTo("MarketPlace");
                    break;
                case 5:
                    _navigationService.NavigateTo("HaveYourSay");
                    break;
                case 9:
                    _navigationService.NavigateTo("LegalInformationActvity");
                    break;
                case 6:
                    _navigationService.NavigateTo("HowItWorksActivity");
                    break;
                case 10:
                    _navigationService.NavigateTo("WorkAppliedActivity");
                    break;
                default:
                    _navigationService.NavigateTo("Main");
                    break;

            }

        }

        /// <summary>
        /// Navigates to notification.
        /// </summary>
        /// <param name="usernotification">The usernotification.</param>
        public void NavigateToNotification(ObservableCollection<UserNotificationLite> usernotification)
        {
            // With a null or empty collection, nothing happens and the user stays on the current
            // page.
            if (usernotification != null && usernotification.Count > 0)
            {
                // The collection is passed to the notification page as the navigation parameter.
                _navigationService.NavigateTo("UserNotificationActivity", usernotification);
            }
        }

    }
}
