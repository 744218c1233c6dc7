// Stand-in for the back-end REST service's data: the seed (users, skill catalogue, categories,
// initiatives, work with owners and applicants) held in memory; every answer is computed from it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ObmeVo.Accelerate.Contracts.Entities;

namespace AccelerateApi
{
    public class SeedUser : UserProfile
    {
        public int SeekerId { get; set; }
        public string Picture { get; set; }
    }

    public class Application
    {
        public string EmailId { get; set; }
        public int Status { get; set; }
        public int AppliedDaysAgo { get; set; }
        public DateTime AppliedOn { get; set; }
    }

    public class SeedJob : Job
    {
        public string OwnerEmail { get; set; }
        public int PostedDaysAgo { get; set; }
        public DateTime PostedOn { get; set; }
        public List<Application> Applications { get; set; } = new List<Application>();
    }

    public class Store
    {
        const int Approved = 31, Rejected = 32, Applied = 33;
        const int EvaluateApplicant = (int)NotificationType.EvaluateJobSeekerNoAction, ApplicantApproved = (int)NotificationType.JobAcceptedByPoster,
            ApplicantRejected = (int)NotificationType.JobRejectedByPoster;
        static readonly string[] Statuses = { "Open", "InProgress", "Completed" };
        static readonly (string Key, decimal Max)[] HourBands = { ("1-8", 8), ("9-24", 24), ("25-40", 40), ("41-80", 80), ("80+", decimal.MaxValue) };
        static readonly StringComparer IC = StringComparer.OrdinalIgnoreCase;

        public List<JobDomainTech> Skills { get; set; }
        public List<JobCategory> Categories { get; set; }
        public List<JobInitiative> Initiatives { get; set; }
        public List<SeedUser> Users { get; set; }
        public List<SeedJob> Jobs { get; set; }
        readonly List<(string To, UserNotificationLite Note)> _notes = new List<(string, UserNotificationLite)>();
        readonly List<(string From, FeedbackRequest Feedback, DateTime On)> _feedback = new List<(string, FeedbackRequest, DateTime)>();
        int _lastNoteId;

        public static Store Load(string path)
        {
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path));
            var now = DateTime.UtcNow;
            foreach (var job in store.Jobs)
            {
                job.PostedOn = now.AddDays(-job.PostedDaysAgo);
                job.Owner = store.FindUser(job.OwnerEmail).EmpName;
                job.JobStatusId = Array.IndexOf(Statuses, job.JobStatus) + 1;
                store.Name(job);
                foreach (var a in job.Applications)
                {
                    a.AppliedOn = now.AddDays(-a.AppliedDaysAgo);
                    if (a.Status == Applied) store.AskToEvaluate(job, a.EmailId);
                    else if (Open(job)) store.Notify(a.EmailId, a.Status == Approved ? ApplicantApproved : ApplicantRejected, job, a.EmailId);
                }
            }
            return store;
        }

        public SeedUser FindUser(string account)
        {
            lock (this) return Users.FirstOrDefault(u => IC.Equals(u.EmailId, account));
        }

        // Copies the properties the shape type declares (and inherits) into a new T.
        static T Copy<T>(object from, Type shape) where T : new()
        {
            var to = new T();
            foreach (var p in shape.GetProperties().Where(p => p.SetMethod?.IsPublic == true && p.GetIndexParameters().Length == 0))
                p.SetValue(to, p.GetValue(from));
            return to;
        }

        static OperationResponse Answer(bool ok, string message) =>
            new OperationResponse { ResponseCode = ok ? 1 : 0, Message = message };

        static bool Same(string a, string b) => IC.Equals(a?.Trim(), b?.Trim());
        static bool Open(SeedJob j) => j.JobStatus != "Completed";
        bool Owns(SeedUser u, SeedJob j) => Same(j.OwnerEmail, u.EmailId);
        Application ApplicationOf(SeedUser u, SeedJob j) => j.Applications.FirstOrDefault(a => Same(a.EmailId, u.EmailId));
        SeedJob FindJob(int id) => Jobs.FirstOrDefault(j => j.JobId == id);

        void Name(SeedJob job)
        {
            job.JobCategoryName = Categories.FirstOrDefault(c => c.JobCategoryId == job.JobCategoryId)?.JobCategoryName;
            job.JobInitiativeName = Initiatives.FirstOrDefault(i => i.JobInitiativeId == job.JobInitiativeId)?.JobInitiativeName;
        }

        T JobCopy<T>(SeedJob job) where T : Job, new()
        {
            var copy = Copy<T>(job, typeof(Job));
            copy.AppliedCount = job.Applications.Count;
            return copy;
        }

        bool Fits(SeedUser u, SeedJob j) =>
            j.JobDomainTechMapping.Any(s => u.UserSkillSet.Concat(u.UserInterest).Any(k => Same(k.Name, s.Name)));

        // Open work (not completed) posted by others whose skills meet the user's skills or interest areas.
        IEnumerable<SeedJob> BestFit(SeedUser u) => Jobs.Where(j => Open(j) && !Owns(u, j) && Fits(u, j));

        IEnumerable<SeedJob> Scope(SeedUser u, bool bestFit, bool myWorks, bool asPerformer) =>
            bestFit ? BestFit(u)
            : myWorks ? Jobs.Where(j => Owns(u, j))
            : asPerformer ? Jobs.Where(j => ApplicationOf(u, j) != null)
            : Jobs.Where(Open);

        public User SignedIn(SeedUser u, string pictureUrl)
        {
            lock (this)
            {
                var user = Copy<User>(u, typeof(User));
                user.ProfilePicURL = pictureUrl;
                return user;
            }
        }

        // Filter values of a piece of work, by filter type: (key, text shown).
        static IEnumerable<(string Key, string Text)> Values(SeedJob j, string type)
        {
            switch (type)
            {
                case "Skills":
                    return j.JobDomainTechMapping.Select(s => (s.Name, s.Name)).Distinct();
                case "EstimatedHours":
                    var band = HourBands.First(b => (j.PlannedHours ?? 0) <= b.Max).Key;
                    return new[] { (band, band + " Hrs") };
                default:
                    return new[] { (j.JobStatus, j.JobStatus == "InProgress" ? "In Progress" : j.JobStatus) };
            }
        }

        static int Rank(string type, string key) =>
            type == "EstimatedHours" ? Array.FindIndex(HourBands, b => b.Key == key) : type == "Status" ? Array.IndexOf(Statuses, key) : 0;

        public SearchResponse Search(SeedUser u, SearchRequest r)
        {
            lock (this)
            {
                var found = Scope(u, r.BestFit, r.MyWorks, r.WorksAsPerformer)
                    .Where(j => string.IsNullOrWhiteSpace(r.SearchText)
                        || j.JobTitle.Contains(r.SearchText.Trim(), StringComparison.OrdinalIgnoreCase)
                        || (j.JobDescription ?? "").Contains(r.SearchText.Trim(), StringComparison.OrdinalIgnoreCase))
                    .ToList();
                var types = new[] { ("Skills", "Skills"), ("EstimatedHours", "Estimated Hours"), ("Status", "Status") };
                var selected = types.ToDictionary(t => t.Item1, t => new HashSet<string>(
                    (r.Filters ?? new List<SearchFilter>()).Where(f => f.Type == t.Item1 && f.FilterValues != null)
                        .SelectMany(f => f.FilterValues).Where(v => v.IsSelected).Select(v => v.FilterKey ?? v.Text), IC));
                // A piece of work passes when, for every filter type but the one left out, it has one of the selected values.
                bool Passes(SeedJob j, string leftOut) =>
                    selected.All(s => s.Key == leftOut || s.Value.Count == 0 || Values(j, s.Key).Any(v => s.Value.Contains(v.Key)));

                var matches = found.Where(j => Passes(j, null)).OrderByDescending(j => j.PostedOn).ThenByDescending(j => j.JobId).ToList();
                // Each type's counts are taken over the matches of the other types' selections, so its other values stay choosable.
                var filters = types.Select(t => new SearchFilter
                {
                    Type = t.Item1,
                    TypeName = t.Item2,
                    FilterValues = found.Where(j => Passes(j, t.Item1)).SelectMany(j => Values(j, t.Item1))
                        .Concat(selected[t.Item1].Select(k => (Key: k, Text: (string)null)))
                        .GroupBy(v => v.Key, IC)
                        .Select(g => new FilterAttribute
                        {
                            FilterKey = g.Key,
                            Text = g.Select(v => v.Text).FirstOrDefault(x => x != null) ?? g.Key,
                            Count = g.Count(v => v.Text != null),
                            IsSelected = selected[t.Item1].Contains(g.Key)
                        })
                        .OrderBy(v => Rank(t.Item1, v.FilterKey)).ThenBy(v => v.Text, IC).ToList()
                }).ToList();
                var page = matches.Skip(Math.Max(0, r.StartRecordIndex));
                if (r.NoOfRecords > 0) page = page.Take(r.NoOfRecords);
                return new SearchResponse { Jobs = page.Select(JobCopy<Job>).ToList(), TotalCount = matches.Count, Filters = filters };
            }
        }

        public List<string> AutoComplete(SeedUser u, JobSearchAutoComplete r)
        {
            lock (this)
            {
                if (string.IsNullOrWhiteSpace(r.LookupValue)) return new List<string>();
                return Scope(u, r.FlgBestFit, r.FlgJobsCreated, false)
                    .Where(j => j.JobTitle.Contains(r.LookupValue.Trim(), StringComparison.OrdinalIgnoreCase))
                    .Select(j => j.JobTitle).Distinct(IC).OrderBy(t => t, IC).Take(10).ToList();
            }
        }

        public MasterData MasterData()
        {
            lock (this) return new MasterData { Skills = Skills.ToList(), Initiatives = Initiatives.ToList(), Categories = Categories.ToList() };
        }

        public JobStatistics JobStatistics()
        {
            lock (this)
            {
                var weeks = Math.Max(1.0, (DateTime.UtcNow - Jobs.Min(j => j.PostedOn)).TotalDays / 7);
                return new JobStatistics
                {
                    TotalWorksPosted = Jobs.Count,
                    TotalWorksInProgress = Jobs.Count(j => j.JobStatus == "InProgress"),
                    TotalWorksCompleted = Jobs.Count(j => j.JobStatus == "Completed"),
                    AvgWorkAddedPerWeek = (int)Math.Round(Jobs.Count / weeks)
                };
            }
        }

        public UserStatistics UserStatistics(SeedUser u)
        {
            lock (this)
            {
                var mine = Jobs.Where(j => Owns(u, j)).ToList();
                var performing = Jobs.Where(j => ApplicationOf(u, j)?.Status == Approved).ToList();
                return new UserStatistics
                {
                    WorksAvailableForUser = BestFit(u).Count(),
                    WorksInProgressByUser = performing.Count(j => j.JobStatus == "InProgress"),
                    WorksAccomplishedByUser = performing.Count(j => j.JobStatus == "Completed"),
                    WorksCreatedByUser = mine.Count,
                    WorksInProgessUserCreated = mine.Count(j => j.JobStatus == "InProgress"),
                    WorksPendingForShortlistByUser = mine.Count(j => j.Applications.Any(a => a.Status == Applied)),
                    JobsAppliedByUser = Jobs.Count(j => ApplicationOf(u, j) != null),
                    IsJobOwner = mine.Count > 0,
                    AllAvailableJobs = Jobs.Count(Open)
                };
            }
        }

        public CreateJobResponse AddJob(SeedUser u, Job j)
        {
            lock (this)
            {
                string refusal = !u.JobCreation ? "You are not allowed to post work."
                    : string.IsNullOrWhiteSpace(j.JobTitle) || string.IsNullOrWhiteSpace(j.JobDescription) ? "Please enter title and description."
                    : Categories.All(c => c.JobCategoryId != j.JobCategoryId) ? "Please select work category."
                    : null;
                if (refusal != null) return new CreateJobResponse { ResponseCode = 0, Message = refusal };
                var job = new SeedJob
                {
                    JobId = Jobs.Max(x => x.JobId) + 1,
                    JobTitle = j.JobTitle.Trim(),
                    JobDescription = j.JobDescription.Trim(),
                    PlannedHours = j.PlannedHours,
                    JobCategoryId = j.JobCategoryId,
                    JobInitiativeId = j.JobInitiativeId,
                    JobDomainTechMapping = (j.JobDomainTechMapping ?? new List<JobDomainTech>())
                        .Select(s => Skills.FirstOrDefault(k => Same(k.Name, s.Name)) ?? new JobDomainTech { Name = s.Name?.Trim(), Type = s.Type, OrderType = s.OrderType })
                        .ToList(),
                    JobStatus = Statuses[0],
                    JobStatusId = 1,
                    Owner = u.EmpName,
                    OwnerEmail = u.EmailId,
                    PostedOn = DateTime.UtcNow
                };
                Name(job);
                Jobs.Add(job);
                return new CreateJobResponse { ResponseCode = 1, Message = "Work posted.", JobId = job.JobId };
            }
        }

        public JobDetailLite Details(int id, bool lite)
        {
            lock (this)
            {
                var job = FindJob(id);
                if (job == null) return null;
                var detail = JobCopy<JobDetailLite>(job);
                if (!lite) return detail;
                detail.Applicants = new List<ApplicantLite>();
                detail.Performers = new List<PerformerLite>();
                foreach (var a in job.Applications)
                {
                    var who = FindUser(a.EmailId);
                    if (a.Status == Applied)
                    {
                        var applicant = Copy<ApplicantLite>(who, typeof(User));
                        applicant.AppliedOn = a.AppliedOn;
                        applicant.Status = a.Status;
                        applicant.JobSeekerId = who.SeekerId;
                        applicant.Skills = who.UserSkillSet;
                        applicant.UserType = UserType.Applicant;
                        detail.Applicants.Add(applicant);
                    }
                    else if (a.Status == Approved)
                    {
                        var performer = Copy<PerformerLite>(who, typeof(User));
                        performer.JobSeekerId = who.SeekerId;
                        performer.Skills = who.UserSkillSet;
                        performer.UserType = UserType.Performer;
                        detail.Performers.Add(performer);
                    }
                }
                return detail;
            }
        }

        public OperationResponse Apply(SeedUser u, int id)
        {
            lock (this)
            {
                var job = FindJob(id);
                if (job == null) return null;
                if (Owns(u, job)) return Answer(false, "You cannot apply for work you posted.");
                if (job.FlgJobFreeze || !Open(job)) return Answer(false, "This work takes no more applications.");
                if (ApplicationOf(u, job) != null) return Answer(false, "You have already applied for this work.");
                job.Applications.Add(new Application { EmailId = u.EmailId, Status = Applied, AppliedOn = DateTime.UtcNow });
                AskToEvaluate(job, u.EmailId);
                return Answer(true, "Work applied successfully.");
            }
        }

        public OperationResponse ShortList(SeedUser u, UpdateApplicantStatusRequestLite r)
        {
            lock (this)
            {
                var job = FindJob(r.jobId);
                if (job == null) return null;
                if (!Owns(u, job)) return Answer(false, "Only the owner of the work can shortlist.");
                var picks = (r.ApplicantInfo ?? new List<ApplicantLite>())
                    .Select(p => (Pick: p, App: job.Applications.FirstOrDefault(a => a.Status == Applied && Same(a.EmailId, p.EmailId)))).ToList();
                if (picks.Count == 0) return Answer(false, "Please select an applicant.");
                if (picks.Any(p => p.App == null)) return Answer(false, "Not an applicant awaiting a decision.");
                if (picks.Any(p => p.Pick.Status != Approved && p.Pick.Status != Rejected)) return Answer(false, "Unknown applicant status.");
                if (job.JobStatus == Statuses[0] && picks.Any(p => p.Pick.Status == Approved))
                {
                    job.JobStatus = Statuses[1];
                    job.JobStatusId = 2;
                }
                foreach (var (pick, app) in picks)
                {
                    app.Status = pick.Status;
                    Notify(app.EmailId, app.Status == Approved ? ApplicantApproved : ApplicantRejected, job, app.EmailId);
                    var note = EvaluationNote(job);
                    if (note == null) continue;
                    note.UserMailIds.Remove(note.UserMailIds.FirstOrDefault(m => Same(m, app.EmailId)));
                    if (note.UserMailIds.Count == 0) _notes.RemoveAll(n => n.Note == note);
                }
                return Answer(true, "Applicant status updated.");
            }
        }

        public OperationResponse Freeze(SeedUser u, int id)
        {
            lock (this)
            {
                var job = FindJob(id);
                if (job == null) return null;
                if (!Owns(u, job)) return Answer(false, "Only the owner of the work can freeze it.");
                job.FlgJobFreeze = true;
                return Answer(true, "Work frozen.");
            }
        }

        // The owner's evaluation notice for a piece of work (one at most) names every applicant awaiting a decision.
        UserNotificationLite EvaluationNote(SeedJob job) =>
            _notes.FirstOrDefault(n => Same(n.To, job.OwnerEmail) && n.Note.NotificationType == EvaluateApplicant && n.Note.JobList[0].JobId == job.JobId).Note;

        void AskToEvaluate(SeedJob job, string applicant)
        {
            var note = EvaluationNote(job);
            if (note == null) Notify(job.OwnerEmail, EvaluateApplicant, job, applicant);
            else note.UserMailIds.Add(applicant);
        }

        void Notify(string to, int type, SeedJob job, string mailId)
        {
            var id = ++_lastNoteId;
            _notes.Add((to, new UserNotificationLite { Id = id, InBayId = id, NotificationType = type, JobList = new List<Job> { JobCopy<Job>(job) }, UserMailIds = new List<string> { mailId } }));
        }

        public List<UserNotificationLite> Notifications(SeedUser u)
        {
            lock (this) return _notes.Where(n => Same(n.To, u.EmailId)).Select(n => n.Note).OrderByDescending(n => n.Id).ToList();
        }

        public OperationResponse DeleteNotification(SeedUser u, UserNotificationLite n)
        {
            lock (this)
            {
                return _notes.RemoveAll(x => Same(x.To, u.EmailId) && x.Note.Id == n.Id) > 0
                    ? Answer(true, "User notification deleted.")
                    : Answer(false, "No such notification.");
            }
        }

        public UserProfile Profile(SeedUser u)
        {
            lock (this)
            {
                var profile = Copy<UserProfile>(u, typeof(User));
                profile.UserSkillSet = u.UserSkillSet.ToList();
                profile.UserInterest = u.UserInterest.ToList();
                return profile;
            }
        }

        public OperationResponse AddInterest(SeedUser u, UserProfile p)
        {
            lock (this)
            {
                if (p.UserInterest == null || p.UserInterest.Count == 0) return Answer(false, "Please select at least one skill to save.");
                foreach (var i in p.UserInterest.Where(i => !string.IsNullOrWhiteSpace(i.Name)))
                    if (!u.UserInterest.Any(x => Same(x.Name, i.Name) && Same(x.Type, i.Type)))
                        u.UserInterest.Add(new JobDomainTech { Name = i.Name.Trim(), Type = i.Type, OrderType = i.OrderType });
                return Answer(true, "Interest area(s) saved.");
            }
        }

        public OperationResponse DeleteInterest(SeedUser u, JobDomainTech t)
        {
            lock (this)
            {
                var held = u.UserInterest.FirstOrDefault(x => Same(x.Name, t.Name) && Same(x.Type, t.Type));
                return held != null && u.UserInterest.Remove(held) ? Answer(true, "Interest area deleted.") : Answer(false, "No such interest area.");
            }
        }

        public OperationResponse SaveFeedback(SeedUser u, FeedbackRequest r)
        {
            lock (this)
            {
                _feedback.Add((u.EmailId, r, DateTime.UtcNow));
                return Answer(true, "Feedback saved.");
            }
        }
    }
}
