/*
 * Gives every service a logger, a base URL for endpoints and its own REST helper, set up with a
 * client id, redirect URL and resource. Assigning PlatformParameters also copies the value into
 * that helper, so later requests made through the helper see it.
 */
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Mobile.Client.Utilities.RestClient;

using Microsoft.IdentityModel.Clients.ActiveDirectory;
namespace ObmeVo.Accelerate.Core.Services
{
    public abstract class BaseService
    {
        #region Variables
        private IPlatformParameters _platformParameters;
        protected RestClientHelper _restClientHelper;
        protected ILogger _logger;
        #endregion

        #region Properties
        public IPlatformParameters PlatformParameters
        {
            set
            {
                _platformParameters = value;
                // Relies on _restClientHelper being non-null, which the constructor guarantees
                // before any caller can reach this setter.
                _restClientHelper.platformParameters = _platformParameters;
            }
            get
            {
                return _platformParameters;
            }
        }
        /// <summary>
        /// All service endpoints are built by appending a path to this base URL; ACCELERATE_API_URL,
        /// when set, replaces it.
        /// </summary>
        protected string _accelerateServiceBaseUrl = System.Environment.GetEnvironmentVariable("ACCELERATE_API_URL") ?? "https://accelerate.example/accelerate/api/api";
        #endregion

        #region Constructors
        public BaseService(ILogger logger)
        {
            // A new helper is created for each service instance. PlatformParameters therefore has
            // to be assigned on each service separately; setting it on one service does not reach
            // another.
            _restClientHelper = new ObmeVo.Mobile.Client.Utilities.RestClient.RestClientHelper();
            _restClientHelper.ClientId = "YOUR_CLIENT_ID";
            _restClientHelper.RedirectUrl = "http://accelerate.example/redirecturi";
            _restClientHelper.Resource = "https://accelerate.example/accelerate/api/api/";
            _logger = logger;
        }
        #endregion
    }
}
