using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class LegalViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LegalViewModel"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="authorizationService">The authorization service.</param>
        public LegalViewModel(ILogger logger, GalaSoft.MvvmLight.Views.INavigationService navigationService, IAuthorizationService authorizationService)
            : base(logger, navigationService, authorizationService)
        {
        }


        /// <summary>
        /// Navigates to copyright.
        /// </summary>
        public void NavigateToCopyright()
        {
            // The page keys must match the keys the platform navigation service registers.
            _navigationService.NavigateTo("CopyrightActivity");
        }

        /// <summary>
        /// Navigates the security policy.
        /// </summary>
        public void NavigateToSecurityPolicy()
        {
            _navigationService.NavigateTo("SecurityPolicy");
        }

        /// <summary>
        /// Goes the back.
        /// </summary>
        public void GoBack()
        {
            _navigationService.GoBack();
        }
    }
}
