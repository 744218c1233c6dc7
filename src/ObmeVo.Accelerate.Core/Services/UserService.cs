using System;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;

namespace ObmeVo.Accelerate.Core.Services
{
    /// <summary>
    /// Implementation of the user service
    /// </summary>
    /// <seealso cref="UserService" />
    public class UserService : BaseService, IUserService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserService"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        public UserService(ILogger logger)
            : base(logger)
        {
        }

        /// <summary>
        /// Retrieves the user profile from the service
        /// </summary>
        /// <returns>
        /// The user profile
        /// </returns>
        public async Task<UserProfile> GetUserProfile()
        {
            // The path is appended to the service base URL with a slash, so the base URL is
            // expected to have no trailing slash.
            var serviceUrl = string.Format("{0}/user/getuserprofile", this._accelerateServiceBaseUrl);
            // The true flag is passed on every call in this service; its meaning lies in the REST
            // helper, and all three calls keep it the same.
            return await this._restClientHelper.Get<UserProfile>(serviceUrl, true);
        }

        /// <summary>
        /// Saves the interest area.
        /// </summary>
        /// <param name="userProfile">The user profile.</param>
        /// <returns>operation response</returns>
        public async Task<OperationResponse> SaveInterestArea(UserProfile userProfile)
        {
            // Adding an interest posts the whole user profile, not a single item, so the caller
            // must fill the profile with the interest to add.
            var serviceUrl = string.Format("{0}/user/AddInterest", this._accelerateServiceBaseUrl);
            // The response is returned unchanged; a failed add is reported through the operation
            // response or the helper, not thrown here.
            return await this._restClientHelper.Post<OperationResponse>(serviceUrl, userProfile, true);
        }

        /// <summary>
        /// Deletes the interest area.
        /// </summary>
        /// <param name="jobDomainTech">The job domain technique.</param>
        /// <returns>operation response</returns>
        public async Task<OperationResponse> DeleteInterestArea(JobDomainTech jobDomainTech)
        {
            // Deleting posts only the single JobDomainTech entry, unlike the add call, which sends
            // the whole profile.
            var serviceUrl = string.Format("{0}/user/DeleteInterest", this._accelerateServiceBaseUrl);
            // The delete goes out as a POST, so the route and verb must match what the back-end
            // service expects.
            return await this._restClientHelper.Post<OperationResponse>(serviceUrl, jobDomainTech, true);
        }
    }
}
