using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class CopyrightsViewModel : BaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyrightsViewModel"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="authorizationService">The authorization service.</param>
        public CopyrightsViewModel(ILogger logger, GalaSoft.MvvmLight.Views.INavigationService navigationService, IAuthorizationService authorizationService)
            : base(logger, navigationService, authorizationService)
        {

        }

        /// <summary>
        /// Navigates this instance.
        /// </summary>
        public void Navigate()
        {
            // This moves forward to Main rather than popping the stack, unlike GoBack.
            _navigationService.NavigateTo("Main");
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
