using System;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Helpers;
using ObmeVo.Accelerate.Core.Services;
using ObmeVo.Mobile.Client.Utilities.Authentication;
using ObmeVo.Accelerate.Core;
using Settings = ObmeVo.Accelerate.Core.Helpers.Settings;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    /// <summary>
    /// Base for screens that need the signed-in user's profile and a directory sign-in token.
    /// Platform parameters set here are passed on to the services, so they must be set before any
    /// command that calls a service runs.
    /// </summary>
    public abstract class BaseViewModel : ViewModelBase
    {
        protected INavigationService _navigationService = null;
        protected IAuthorizationService _authorizationService = null;
        protected IPlatformParameters _platformParameters;

        protected ILogger _logger;


        // property to hold platform parameters
        public IPlatformParameters PlatformParameters
        {
            get
            {
                return _platformParameters;
            }
            set
            {
                _platformParameters = value;
                // Pushes the value into the services as well, since token acquisition there needs
                // the platform parameters. Setting this before the services are assigned would
                // fail on the cast.
                SetServicePlatformParameters(_platformParameters);
            }
        }


        /// <summary>
        /// Casts to BaseService, so any IAuthorizationService passed in must derive from
        /// BaseService or this throws an invalid cast exception. Derived view models override this
        /// to pass the value to their own services too.
        /// </summary>
        protected virtual void SetServicePlatformParameters(IPlatformParameters platformParameters)
        {
            ((BaseService)_authorizationService).PlatformParameters = platformParameters;
        }



        // Backing property for profile.
        private User _userProfile = new User();

        // Property to hold user profile.
        public User UserProfile
        {
            get
            {
                return _userProfile;
            }
            set
            {
                _userProfile = value;
            }
        }

        /// <summary>
        /// All three dependencies are stored as given; a null navigation or authorization service
        /// only fails later, when a command or setter uses it.
        /// </summary>
        public BaseViewModel(ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService)
        {
            _navigationService = navigationService;
            _authorizationService = authorizationService;
            _logger = logger;
        }



        // Backing field for flag indicating whether user profile is being loaded.
        private bool _loadingUserProfile;

        // Property to indicate whether user profile is being loaded.
        public bool IsLoadingUserProfile
        {
            get
            {
                return _loadingUserProfile;
            }
            set
            {
                _loadingUserProfile = value;
                // Re-evaluates the command's CanExecute so the UI disables it while a load is
                // running.
                LoadUserProfileCommand.RaiseCanExecuteChanged();
            }
        }

        // Backing field for command to load user profile.
        private RelayCommand<bool> _loadUserProfileCommand;

        // Property representing command to load user profile.
        public RelayCommand<bool> LoadUserProfileCommand
        {
            get
            {
                // If the backing field isn't instantiated, 
                // set it to a new relay command.
                if (_loadUserProfileCommand == null)
                {
                    // The command is created lazily on first access; its CanExecute blocks a
                    // second load while one is already in progress.
                    _loadUserProfileCommand =
                        new RelayCommand<bool>(async (forceDataRefresh) => await LoadUserProfileCommandImplementation(forceDataRefresh), (forceDataRefresh) => !IsLoadingUserProfile);
                }

                return _loadUserProfileCommand;
            }
        }

        // Implementation of command to load user profile.
        private async Task LoadUserProfileCommandImplementation(bool forceDataRefresh = false)
        {

            try
            {
                // Set inside the try so the finally always clears it, even if the service call
                // throws; the exception itself is not caught here.
                IsLoadingUserProfile = true;

           

                // Check if user details is present in Local Storage.
                if (string.IsNullOrEmpty(Settings.UserName))
                {
                    // if not, make a call to API to retrieve user details.
                    forceDataRefresh = true;
                }

                // Forced to true when no user name is stored yet, so a first launch always goes to
                // the API even if the caller passed false.
                if (forceDataRefresh)
                {
                    // Get the user details from API and save them to the user profile.
                    UserProfile = await _authorizationService.Get();

                    // Update Settings with user profile details.
                    Core.Helpers.Settings.Email = UserProfile.EmailId;
                    // An empty user name from the API is stored as such, so the next load goes to
                    // the API again.
                    Core.Helpers.Settings.UserName = UserProfile.EmpName;
                    Core.Helpers.Settings.Location = UserProfile.Location;
                    Core.Helpers.Settings.Department = UserProfile.Department;
                    Core.Helpers.Settings.UserProfileUrl = UserProfile.ProfilePicURL;
                    Core.Helpers.Settings.CanCreate = UserProfile.JobCreation;
                    Core.Helpers.Settings.IsUserOnSite = UserProfile.OnSite;
                    Core.Helpers.Settings.CanAccess = UserProfile.Access;
                    Core.Helpers.Settings.CountryCode = UserProfile.CountryCode;
                }
                else
                {
                    // Get the user profile stored in settings from previous login.
                    UserProfile.EmpName = Settings.UserName;
                    // Copies into the existing UserProfile object rather than replacing it, so any
                    // binding holding that object sees the values.
                    UserProfile.Location = Settings.Location;
                    UserProfile.Department = Settings.Department;
                    UserProfile.ProfilePicURL = Settings.UserProfileUrl;
                    UserProfile.JobCreation = Settings.CanCreate;
                    UserProfile.EmailId = Core.Helpers.Settings.Email;
                    UserProfile.OnSite = Core.Helpers.Settings.IsUserOnSite;
                    UserProfile.Access = Core.Helpers.Settings.CanAccess;
                    UserProfile.CountryCode = Core.Helpers.Settings.CountryCode;
                }

            }
            finally
            {
                IsLoadingUserProfile = false;
            }
        }

        // Backing property for bearer authentication token.
        private string _authenticationToken = string.Empty;

        // Property that holds bearer authentication token.
        public string AuthenticationToken
        {
            get
            {
                return _authenticationToken;
            }
            set
            {
                _authenticationToken = value;
            }
        }

        // Backing field for flag indicating whether auth token is being loaded.
        private bool _loadingAuthenticationToken;

        // Property to indicate whether auth token is being loaded.
        public bool IsLoadingAuthenticationToken
        {
            get
            {
                return _loadingAuthenticationToken;
            }
            set
            {
                _loadingAuthenticationToken = value;
                LoadAuthenticationTokenCommand.RaiseCanExecuteChanged();
            }
        }

        // Backing field for command to load auth token.
        private RelayCommand _loadAuthenticationTokenCommand;

        // Property representing command to load auth token.
        public RelayCommand LoadAuthenticationTokenCommand
        {
            get
            {
                // If the backing field isn't instantiated, 
                // set it to a new relay command.
                if (_loadAuthenticationTokenCommand == null)
                {
                    _loadAuthenticationTokenCommand =
                        new RelayCommand(async () => await LoadAuthenticationTokenCommandImplementation(),
                            () => !IsLoadingAuthenticationToken);
                }

                return _loadAuthenticationTokenCommand;
            }
        }

        // Implementation of command to load auth token.
        private async Task LoadAuthenticationTokenCommandImplementation()
        {
            try
            {
                // Reset in the finally so a failed sign-in does not leave the command disabled.
                IsLoadingAuthenticationToken = true;

                // Get auth token using active directory auth helper. Only replaced on success; if
                // acquisition throws, the previous token stays.
                AuthenticationToken = await AuthenticationHelper.AcquireTokenAsync("<client-id>",
                    "https://accelerate-api.example/accelerate/api/api/",
                    "http://accelerate-app.example/redirecturi", PlatformParameters);
            }
            finally
            {
                IsLoadingAuthenticationToken = false;
            }
        }
    }
}
