/*
 * Checks two rules without the UI. The first is that saving a shortlist sends a single request
 * with only the selected applicants, each with a trimmed mail id and the detail's chosen action as
 * status, and sends nothing when none is selected. The second is that a notification's text
 * depends on its numeric type. A recording IJobService takes the back end's place, so the request
 * the view model builds can be inspected after the command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Platform;
using Xunit;

namespace ObmeVo.Accelerate.Tests.App
{
    /// <summary>The rules the shortlist and the notifications rest on: the shortlist request, the notification texts.</summary>
    public class ShortlistRulesTests
    {
        /// <summary>Keeps the shortlist requests it is sent; nothing else is called.</summary>
        private sealed class ShortlistJobService : IJobService
        {
            /// <summary>
            /// Collects each request in arrival order; the test expects exactly one entry after the
            /// first save and still one after the second.
            /// </summary>
            public List<UpdateApplicantStatusRequestLite> Sent { get; } = new List<UpdateApplicantStatusRequestLite>();

            public Task<OperationResponse> ShortListApplicant(UpdateApplicantStatusRequestLite req)
            {
                Sent.Add(req);
                // A fixed response code of 1 is handed back; the test checks only what was sent,
                // not how the view model reacts to the code.
                return Task.FromResult(new OperationResponse { ResponseCode = 1 });
            }

            /// <summary>
            /// Every other member throws, so a call to any of them surfaces as
            /// NotSupportedException rather than as a quiet answer.
            /// </summary>
            public Task<JobStatistics> GetJobstatistics() => throw new NotSupportedException();
            public Task<UserStatistics> GetUserStatistics() => throw new NotSupportedException();
            public Task<SearchResponse> GetJobSearchResults(SearchRequest request) => throw new NotSupportedException();
            public Task<MasterData> GetJobMasterData() => throw new NotSupportedException();
            public Task<OperationResponse> DeleteNotification(UserNotificationLite userNotificationlite) => throw new NotSupportedException();
            public Task<ObservableCollection<UserNotificationLite>> GetUserNotification() => throw new NotSupportedException();
            public Task<List<string>> GetJobSearchAutoComplete(JobSearchAutoComplete request) => throw new NotSupportedException();
            public Task<CreateJobResponse> CreateJob(Job job) => throw new NotSupportedException();
            public Task<JobDetailLite> GetJobDetails(int id) => throw new NotSupportedException();
            public Task<OperationResponse> ApplyForJob(int jobId) => throw new NotSupportedException();
            public Task<JobDetailLite> GetJobDetailLite(int jobId) => throw new NotSupportedException();
            public Task<OperationResponse> FreezeJob(int jobId) => throw new NotSupportedException();
        }

        [Fact]
        public void SaveSendsOnlySelectedApplicantsWithTheChosenAction()
        {
            var service = new ShortlistJobService();
            // Only the job service is given; the other three arguments are null, and the test
            // relies on the save path not touching them.
            var model = new ShortlistPerformerViewModel(null, null, null, service);
            var detail = new JobDetailLite
            {
                JobId = 109,
                ActionPerformed = 32,
                Applicants = new List<ApplicantLite>
                {
                    new ApplicantLite { EmpId = "E1", EmailId = " sanjay@x ", UserType = UserType.Applicant, IsSelected = true },
                    new ApplicantLite { EmpId = "E2", EmailId = "priya@x", UserType = UserType.Applicant, IsSelected = false },
                    // A performer merged in by the load has no mail id and is always selected.
                    new ApplicantLite { EmpName = "Tom", UserType = UserType.Performer, IsSelected = true },
                }
            };

            // Execute is called without awaiting; because the service answers with a completed
            // task, the request is recorded before the assertions run.
            model.SaveShortlistPerformerCommand.Execute(detail);

            var sent = Assert.Single(service.Sent);
            Assert.Equal(109, sent.jobId);
            var applicant = Assert.Single(sent.ApplicantInfo);
            // Of the three rows only the first survives: the unselected applicant is dropped, and
            // so is the selected performer. The mail id arrives trimmed of its spaces, and the
            // status is the detail's ActionPerformed of 32.
            Assert.Equal(("E1", "sanjay@x", 32), (applicant.EmpId, applicant.EmailId, applicant.Status));

            // With no applicant selected nothing goes to the service.
            detail.Applicants[0].IsSelected = false;
            // The second save sees no selected applicant, so Sent still holds only the first
            // request.
            model.SaveShortlistPerformerCommand.Execute(detail);
            Assert.Single(service.Sent);
        }

        [Fact]
        public void NotificationTextFollowsItsType()
        {
            // NotificationScreenTests shows the other two types.
            Assert.Equal("<b>Work</b> : <br/>Your Application has been rejected by the Asha Rao",
                Utilities.DisplayUserNotification(4, "Work", "Asha Rao", "a@x"));
            // Type 1 yields only the bold title and the line break, while type 4 appends the
            // rejection sentence with the given name; the mail argument shows in neither text.
            Assert.Equal("<b>Work</b> : <br/>", Utilities.DisplayUserNotification(1, "Work", "Asha Rao", "a@x"));
        }
    }
}
