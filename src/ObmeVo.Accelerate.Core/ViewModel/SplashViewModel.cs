/*
 * Gives the splash screen two exits through the shared navigation service: one to the "Main" page
 * key and one to "UnAuthorizedUserActivity". The caller decides which one applies.
 */
using ObmeVo.Accelerate.Contracts.Platform;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Services;

namespace ObmeVo.Accelerate.Core.ViewModel
{
	public class SplashViewModel : BaseViewModel
	{
		public SplashViewModel(ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService)
		   : base(logger, navigationService, authorizationService)
		{ }

		public void Navigate()
		{
			this._navigationService.NavigateTo("Main");
		}

		public void NavigateToUnAuthorize()
		{
			this._navigationService.NavigateTo("UnAuthorizedUserActivity");
		}
	}
}
