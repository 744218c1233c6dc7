/*
 * Holds a set of integer counts about works and jobs, plus one job-owner flag, as bindable
 * properties. Each setter routes through the inherited Set helper instead of assigning its field
 * directly. The property is passed as a lambda, so the change is reported under the property's
 * real name without a string literal. The object keeps no other state and needs no call order.
 */
using GalaSoft.MvvmLight;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class UserStatistics : BaseEntity
    {
        /// <summary>
        /// Backing fields start at the C# defaults (0 for counts, false for the flag) until a
        /// setter runs, so an unfilled instance reads as all zeros.
        /// </summary>
        private int _worksAvailableForUser;
        private int _worksInProgressByUser;
        private int _worksAccomplishedByUser;
        private int _worksCreatedByUser;
        private int _worksInProgessUserCreated;
        private int _worksPendingForShortlistByUser;
        private int _jobsAppliedByUser;
        private bool _isJobOwner;
        private int _allAvailableJobs;

        public int WorksAvailableForUser
        {
            get { return _worksAvailableForUser; }
            set
            {
                // Set gets the field by ref so it can compare and store the value itself. The
                // lambda names the property for change notification; renaming the property without
                // updating the lambda would not compile.
                Set(() => WorksAvailableForUser, ref _worksAvailableForUser, value);
            }
        }

        public int WorksInProgressByUser
        {
            get { return _worksInProgressByUser; }
            set
            {
                Set(() => WorksInProgressByUser, ref _worksInProgressByUser, value);
            }
        }

        public int WorksAccomplishedByUser
        {
            get { return _worksAccomplishedByUser; }
            set
            {
                Set(() => WorksAccomplishedByUser, ref _worksAccomplishedByUser, value);
            }
        }
        public int WorksCreatedByUser
        {
            get { return _worksCreatedByUser; }
            set
            {
                Set(() => WorksCreatedByUser, ref _worksCreatedByUser, value);
            }
        }
        public int WorksInProgessUserCreated
        {
            get { return _worksInProgessUserCreated; }
            set
            {
                Set(() => WorksInProgessUserCreated, ref _worksInProgessUserCreated, value);
            }
        }
        public int WorksPendingForShortlistByUser
        {
            get { return _worksPendingForShortlistByUser; }
            set
            {
                Set(() => WorksPendingForShortlistByUser, ref _worksPendingForShortlistByUser, value);
            }
        }
        public int JobsAppliedByUser
        {
            get { return _jobsAppliedByUser; }
            set
            {
                Set(() => JobsAppliedByUser, ref _jobsAppliedByUser, value);
            }
        }
        /// <summary>
        /// This is the only non-count value here. It goes through the same Set path, so flag
        /// changes are reported like the counts.
        /// </summary>
        public bool IsJobOwner
        {
            get { return _isJobOwner; }
            set
            {
                Set(() => IsJobOwner, ref _isJobOwner, value);
            }
        }
        public int AllAvailableJobs
        {
            get { return _allAvailableJobs; }
            set
            {
                // Same pattern as the others. Adding a new statistic needs a field plus a property
                // that calls Set in this shape to stay bindable.
                Set(() => AllAvailableJobs, ref _allAvailableJobs,value);
            }
        }
    }
}
