/*
 * Sends requests for job data to a remote service, with one method per endpoint. Each method joins
 * the inherited `_accelerateServiceBaseUrl` with a path under "job" and passes the URL to the
 * inherited `_restClientHelper`. Reads use `Get` and writes or searches use `Post`, and the
 * helper's deserialized result is returned as it is. The class keeps no state of its own, and its
 * methods may be called in any order.
 */
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Contracts.Platform;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ObmeVo.Accelerate.Core.Services
{
    /// <summary>
    /// The constructor only hands the logger to `BaseService`, which supplies the base URL and the
    /// REST helper used below.
    /// </summary>
    public class JobService : BaseService, IJobService
    {
        public JobService(ILogger logger) : base(logger)
        {
        }

        /// <summary>
        /// The whole `SearchRequest` object is posted as the body, and the service's matches come
        /// back as a `SearchResponse`.
        /// </summary>
        public async Task<SearchResponse> GetJobSearchResults(SearchRequest request)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/search";
            return await _restClientHelper.Post<SearchResponse>(url, request, true);
        }

        public async Task<MasterData> GetJobMasterData()
        {
            string url = $"{_accelerateServiceBaseUrl}/job/GetMasterData";
            return await _restClientHelper.Get<MasterData>(url,true);
        }

        /// <summary>
        /// The helper deserializes the notifications straight into an `ObservableCollection`, so
        /// callers can bind to the result without copying it.
        /// </summary>
        public async Task<ObservableCollection<UserNotificationLite>> GetUserNotification()
        {
            string url = $"{_accelerateServiceBaseUrl}/job/GetUserNotification";
            return await _restClientHelper.Get<ObservableCollection<UserNotificationLite>>(url, true);
        }

        public async Task<OperationResponse> DeleteNotification(UserNotificationLite userNotificationlite)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/DeleteNotification"; 
            return await _restClientHelper.Post<OperationResponse>(url, userNotificationlite,true);
        }

        public async Task<UserStatistics> GetUserStatistics()
        {
            // The path is "job" with no action segment, and `Get` is called with the URL alone
            // rather than with the extra `true` argument.
            string url = $"{_accelerateServiceBaseUrl}/job";
            return await _restClientHelper.Get<UserStatistics>(url);
        }

        public async Task<JobStatistics> GetJobstatistics()
        {
            string url = $"{_accelerateServiceBaseUrl}/job/GetJobstatistics";
            return await _restClientHelper.Get<JobStatistics>(url, true);
        }
        public async Task<List<string>> GetJobSearchAutoComplete(JobSearchAutoComplete request)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/JobSearchAutoCompete";
            return await _restClientHelper.Post<List<string>>(url, request,true);
        }

        public async Task<CreateJobResponse> CreateJob(Job job)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/AddJob";
            return await _restClientHelper.Post<CreateJobResponse>(url, job,true);
        }

        /// <summary>
        /// The bare job id is posted as the entire request body, not as a query parameter;
        /// `ApplyForJob` sends its id the same way.
        /// </summary>
        public async Task<OperationResponse> FreezeJob(int jobId)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/Freezejob";
            return await _restClientHelper.Post<OperationResponse>(url, jobId,true);
        }

        public async Task<JobDetailLite> GetJobDetails(int id)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/GetJobDetails";
            // The id is added as the `jobid` query parameter, so id 42 gives
            // ".../job/GetJobDetails?jobid=42".
            return await _restClientHelper.Get<JobDetailLite>($"{url}?jobid={id}",true);

        }

        /// <summary>
        /// Works like `GetJobDetails`, but calls the "GetJobDetailsLite" path instead.
        /// </summary>
        public async Task<JobDetailLite> GetJobDetailLite(int jobId)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/GetJobDetailsLite";
            return await _restClientHelper.Get<JobDetailLite>($"{url}?jobid={jobId}",true);
        }

        public async Task<OperationResponse> ShortListApplicant(UpdateApplicantStatusRequestLite objApplicantRequest)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/ShortListApplicant";
            return await _restClientHelper.Post<OperationResponse>(url, objApplicantRequest,true);
        }

        public async Task<OperationResponse> ApplyForJob(int jobId)
        {
            string url = $"{_accelerateServiceBaseUrl}/job/ApplyJob";
            return await _restClientHelper.Post<OperationResponse>(url, jobId,true);
        }
    }
}
