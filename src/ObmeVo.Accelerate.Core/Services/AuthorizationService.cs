/*
 * Fetches the signed-in user's record with a GET to the Authorization endpoint under the base URL.
 * It uses the REST helper that BaseService configures. The profile picture method makes no request
 * at all.
 */
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Mobile.Client.Utilities.RestClient;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Core.Services
{
    public class AuthorizationService : BaseService, IAuthorizationService
    {
        #region Constructors
        public AuthorizationService(ILogger logger)
            : base(logger)
        {
        }
        #endregion

        #region IAuthorizationService
        public async Task<User> Get()
        {
            var serviceUrl = string.Format("{0}/Authorization", _accelerateServiceBaseUrl);

            return await _restClientHelper.Get<User>(serviceUrl, true);
        }


        public async Task<byte[]> GetProfilePicture()
        {           
            // Callers always get null here, so they must handle a missing picture.
            return null;
        }
        #endregion
    }
}
