/*
 * Saves user feedback by posting the request object to Feedback/SaveFeedback under the BaseService
 * base URL. It returns the OperationResponse that the REST helper's Post produces.
 */
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using System;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Core.Services
{
    public class FeedbackService : BaseService, IFeedbackService
    {
        #region Constructors

        public FeedbackService(ILogger logger)
            : base(logger)
        {
        }

        #endregion

        #region IFeedbackService

        public async Task<OperationResponse> SaveFeedback(FeedbackRequest request)
        {

            string uri = string.Format("{0}/Feedback/SaveFeedback", this._accelerateServiceBaseUrl);
            // Nothing is caught here, so any exception from the helper reaches the caller of
            // SaveFeedback.
            return await this._restClientHelper.Post<OperationResponse>(uri, request, true);
        }

        #endregion
    }
}
