/*
 * Backs a page that leads forward to the page registered under the key "Main" or back, both
 * through the navigation service stored by the BaseViewModel constructor; it keeps no state of its
 * own.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Helpers;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class SecurityPolicyViewModel : BaseViewModel
    {
       

        public SecurityPolicyViewModel(ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService) : base(logger, navigationService, authorizationService)
        {
            
        }

        // Navigates to the main page.
        public void Navigate()
        {
            _navigationService.NavigateTo("Main");
        }

        // Navigates back to the previous page.
        public void GoBack()
        {
            _navigationService.GoBack();
        }
    }
}
