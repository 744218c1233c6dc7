/*
 * Backs a page whose only action is returning to the previous page: GoBack calls the navigation
 * service stored by the BaseViewModel constructor, and platform parameters set on the view model
 * pass straight to the base class.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Helpers;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Settings = ObmeVo.Accelerate.Core.Helpers.Settings;
using ObmeVo.Mobile.Client.Utilities.Authentication;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class HowItWorksViewModel : ValidatableViewModel
    {

        protected override void SetServicePlatformParameters(IPlatformParameters platformParameters)
        {
            // Only the base behavior runs, so this view model passes platform parameters to no
            // further services.
            base.SetServicePlatformParameters(platformParameters);

        }

        public HowItWorksViewModel(ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService, IFeedbackService feedbackService)
            : base(logger, navigationService, authorizationService)
        {
           
        }

        public void GoBack()
        {
            _navigationService.GoBack();
        }

    }
}
