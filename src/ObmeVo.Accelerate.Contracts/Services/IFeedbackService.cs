/*
 * Contract for saving feedback: it takes a FeedbackRequest and asynchronously returns an
 * OperationResponse.
 */
using ObmeVo.Accelerate.Contracts.Entities;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Contracts.Services
{
    public interface IFeedbackService
    {
        Task<OperationResponse> SaveFeedback(FeedbackRequest request);
    }
}
