using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    /// <summary>
    /// View model for the screen shown when the user is not authorized; its only action is to go to
    /// the main page.
    /// </summary>
    public class UnAuthorizedViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnAuthorizedViewModel"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="authorizationService">The authorization service.</param>
        public UnAuthorizedViewModel(ILogger logger, GalaSoft.MvvmLight.Views.INavigationService navigationService, IAuthorizationService authorizationService)
            : base(logger, navigationService, authorizationService)
        {
        }

        /// <summary>
        /// Navigates to the main page.
        /// </summary>
        public void Navigate()
        {
            // Leaves the unauthorized screen by moving to Main; the back stack is not popped.
            _navigationService.NavigateTo("Main");
        }
    }
}
