using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.Services;
using Xunit;

namespace ObmeVo.Accelerate.Tests.Service
{
    /// <summary>
    /// The services of 002 through the real REST helper and the sign-in stand-in, against the
    /// running AccelerateApi stand-in. Tests that change work post their own.
    /// </summary>
    [Collection(ApiCollection.Name)]
    public class ServiceTests
    {
        private static void SignIn(string account) =>
            Environment.SetEnvironmentVariable("ACCELERATE_USER", account + "@obmevo.example");

        private static async Task<int> PostWork(string title)
        {
            SignIn("asha.rao");
            var response = await new JobService(null).CreateJob(new Job
            {
                JobTitle = title,
                JobDescription = title + " for the tests.",
                PlannedHours = 12,
                JobCategoryId = 1,
                JobDomainTechMapping = new List<JobDomainTech> { new JobDomainTech { Name = "Technology|Backend|C#", Type = "T" } }
            });
            Assert.Equal(1, response.ResponseCode);
            return response.JobId;
        }

        private static SearchRequest AllWorks(int start, params SearchFilter[] filters) =>
            new SearchRequest { StartRecordIndex = start, NoOfRecords = 20, Filters = filters.ToList() };

        [Fact]
        public async Task AuthorizationServiceGetsTheSignedInUser()
        {
            SignIn("tom.hughes");
            var user = await new AuthorizationService(null).Get();

            Assert.Equal("Tom Hughes", user.EmpName);
            Assert.Equal("UK", user.CountryCode);
            Assert.True(user.Access);
            Assert.False(user.JobCreation);
            Assert.EndsWith("/accelerate/api/api/Authorization/GetProfilePicture", user.ProfilePicURL);
        }

        [Fact]
        public async Task UnknownAccountSurfacesAs401()
        {
            SignIn("nobody");
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => new JobService(null).GetUserStatistics());
            Assert.Equal(HttpStatusCode.Unauthorized, error.StatusCode);
        }

        [Fact]
        public async Task UserServiceAddsAndDeletesInterestAreas()
        {
            SignIn("sanjay.patel");
            var service = new UserService(null);
            var before = await service.GetUserProfile();
            Assert.Contains(before.UserSkillSet, s => s.Name == "Technology|Backend|Python");

            var payments = new JobDomainTech { Name = "Domain|Banking|Payments", Type = "D" };
            var held = before.UserInterest[0];
            Assert.Equal(1, (await service.SaveInterestArea(new UserProfile { UserInterest = new List<JobDomainTech> { payments, held } })).ResponseCode);
            var added = await service.GetUserProfile();
            Assert.Equal(before.UserInterest.Count + 1, added.UserInterest.Count);

            Assert.Equal(1, (await service.DeleteInterestArea(payments)).ResponseCode);
            Assert.DoesNotContain((await service.GetUserProfile()).UserInterest, i => i.Name == payments.Name);
            Assert.Equal(0, (await service.DeleteInterestArea(payments)).ResponseCode);
        }

        [Fact]
        public async Task FeedbackServiceSavesFeedback()
        {
            SignIn("priya.nair");
            var response = await new FeedbackService(null).SaveFeedback(new FeedbackRequest { Comments = "Easy to find work.", RatingID = 4 });
            Assert.Equal(1, response.ResponseCode);
        }

        [Fact]
        public async Task JobServicePostsWorkOnlyForUsersWhoMayCreateIt()
        {
            var jobId = await PostWork("Ledger export");
            var service = new JobService(null);
            var details = await service.GetJobDetails(jobId);
            Assert.Equal("Asha Rao", details.Owner);
            Assert.Equal("Development", details.JobCategoryName);
            Assert.Equal("Open", details.JobStatus);
            Assert.Contains((await service.GetJobSearchResults(new SearchRequest { MyWorks = true, NoOfRecords = 50 })).Jobs, j => j.JobId == jobId);

            SignIn("tom.hughes");
            var refused = await new JobService(null).CreateJob(new Job { JobTitle = "Not mine to post", JobDescription = "x", JobCategoryId = 1 });
            Assert.Equal(0, refused.ResponseCode);
            Assert.False(string.IsNullOrEmpty(refused.Message));
            var missing = await Assert.ThrowsAsync<HttpRequestException>(() => service.GetJobDetails(999999));
            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
        }

        [Fact]
        public async Task AllWorksPagesBy20WithTheTotalCount()
        {
            SignIn("tom.hughes");
            var service = new JobService(null);
            var first = await service.GetJobSearchResults(AllWorks(0));
            var second = await service.GetJobSearchResults(AllWorks(20));

            Assert.True(first.TotalCount > 25);
            Assert.Equal(first.TotalCount, second.TotalCount);
            Assert.Equal(20, first.Jobs.Count);
            Assert.Equal(first.TotalCount - 20, second.Jobs.Count);
            Assert.Empty(first.Jobs.Select(j => j.JobId).Intersect(second.Jobs.Select(j => j.JobId)));
        }

        [Fact]
        public async Task SelectedFilterValueNarrowsTheResult()
        {
            SignIn("tom.hughes");
            var service = new JobService(null);
            var all = await service.GetJobSearchResults(AllWorks(0));
            Assert.Equal(new[] { "Skills", "EstimatedHours", "Status" }, all.Filters.Select(f => f.Type));
            var status = all.Filters.Single(f => f.Type == "Status");
            var inProgress = status.FilterValues.Single(v => v.FilterKey == "InProgress");
            inProgress.IsSelected = true;
            var sent = status.Clone();
            sent.FilterValues.Add(inProgress);

            var narrowed = await service.GetJobSearchResults(AllWorks(0, sent));
            Assert.Equal(inProgress.Count, narrowed.TotalCount);
            Assert.True(narrowed.TotalCount < all.TotalCount);
            Assert.All(narrowed.Jobs, j => Assert.Equal("InProgress", j.JobStatus));
            Assert.True(narrowed.Filters.Single(f => f.Type == "Status").FilterValues.Single(v => v.FilterKey == "InProgress").IsSelected);
        }

        [Fact]
        public async Task ApplyingCountsOnceAndAsksTheOwnerToEvaluate()
        {
            var jobId = await PostWork("Ledger reconciliation");
            Assert.Equal(0, (await new JobService(null).ApplyForJob(jobId)).ResponseCode);

            SignIn("tom.hughes");
            var service = new JobService(null);
            Assert.Equal(1, (await service.ApplyForJob(jobId)).ResponseCode);
            Assert.Equal(0, (await service.ApplyForJob(jobId)).ResponseCode);
            Assert.Equal(1, (await service.GetJobDetails(jobId)).AppliedCount);

            SignIn("asha.rao");
            var notice = (await service.GetUserNotification()).Single(n => n.JobList[0].JobId == jobId);
            Assert.Equal(2, notice.NotificationType);
            Assert.Equal(new[] { "tom.hughes@obmevo.example" }, notice.UserMailIds);
            Assert.Equal(1, (await service.FreezeJob(jobId)).ResponseCode);

            SignIn("sanjay.patel");
            Assert.Equal(0, (await service.ApplyForJob(jobId)).ResponseCode);
        }

        [Fact]
        public async Task OwnerApprovesAndRejectsApplicants()
        {
            var jobId = await PostWork("Ledger archive");
            var service = new JobService(null);
            foreach (var applicant in new[] { "tom.hughes", "sanjay.patel" })
            {
                SignIn(applicant);
                Assert.Equal(1, (await service.ApplyForJob(jobId)).ResponseCode);
            }
            ApplicantLite Decide(string account, int status) => new ApplicantLite { EmailId = account + "@obmevo.example", Status = status };
            var decision = new UpdateApplicantStatusRequestLite
            {
                jobId = jobId,
                ApplicantInfo = new List<ApplicantLite> { Decide("tom.hughes", 31), Decide("sanjay.patel", 32) }
            };
            Assert.Equal(0, (await service.ShortListApplicant(decision)).ResponseCode);

            SignIn("asha.rao");
            Assert.Equal(2, (await service.GetJobDetailLite(jobId)).Applicants.Count);
            Assert.Equal(1, (await service.ShortListApplicant(decision)).ResponseCode);
            var lite = await service.GetJobDetailLite(jobId);
            Assert.Empty(lite.Applicants);
            Assert.Equal("Tom Hughes", Assert.Single(lite.Performers).EmpName);
            Assert.Equal("InProgress", lite.JobStatus);
            Assert.DoesNotContain(await service.GetUserNotification(), n => n.JobList[0].JobId == jobId);

            SignIn("sanjay.patel");
            Assert.Equal(4, (await service.GetUserNotification()).Single(n => n.JobList[0].JobId == jobId).NotificationType);
            SignIn("tom.hughes");
            var approved = (await service.GetUserNotification()).Single(n => n.JobList[0].JobId == jobId);
            Assert.Equal(3, approved.NotificationType);
            Assert.Equal("Asha Rao", approved.JobList[0].Owner);
            Assert.Equal(1, (await service.DeleteNotification(approved)).ResponseCode);
            Assert.DoesNotContain(await service.GetUserNotification(), n => n.JobList[0].JobId == jobId);
        }
    }
}
