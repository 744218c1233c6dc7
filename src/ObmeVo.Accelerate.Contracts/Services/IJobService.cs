/*
 * Async contract for job data. It covers statistics, search and autocomplete, master data,
 * notifications, creating and applying for jobs, shortlisting applicants and freezing a job. Write
 * actions return an OperationResponse, except creation, which returns a CreateJobResponse.
 */
using ObmeVo.Accelerate.Contracts.Entities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Contracts.Services
{
    public interface IJobService
    {
        Task<JobStatistics> GetJobstatistics();
        Task<UserStatistics> GetUserStatistics();
        Task<SearchResponse> GetJobSearchResults(SearchRequest request);
        Task<MasterData> GetJobMasterData();
        Task<OperationResponse> DeleteNotification(UserNotificationLite userNotificationlite);
        /// <summary>
        /// Returns an ObservableCollection rather than a List, so the result can be bound directly
        /// and raises change events when items are added or removed.
        /// </summary>
        Task<ObservableCollection<UserNotificationLite>> GetUserNotification();
        Task<List<string>> GetJobSearchAutoComplete(JobSearchAutoComplete request);
        Task<CreateJobResponse> CreateJob(Job job);
        Task<JobDetailLite> GetJobDetails(int id);
        Task<OperationResponse> ApplyForJob(int jobId);
        /// <summary>
        /// Same signature and return type as GetJobDetails; both take an int id and yield a
        /// JobDetailLite.
        /// </summary>
        Task<JobDetailLite> GetJobDetailLite(int jobId);
        Task<OperationResponse> ShortListApplicant(UpdateApplicantStatusRequestLite req);
        Task<OperationResponse> FreezeJob(int jobId);
    }
}
