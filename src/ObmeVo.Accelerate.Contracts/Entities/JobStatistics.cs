/*
 * Holds four integer job counters: totals posted, in progress and completed, and an average of
 * work added per week. Each value is stored as given and none is derived from the others; since
 * the average is an int, it can hold whole numbers only.
 */
namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class JobStatistics : BaseEntity
    {
        private int _totalWorksPosted;

        public int TotalWorksPosted
        {
            get { return _totalWorksPosted; }
            set { Set(() => TotalWorksPosted, ref _totalWorksPosted, value); }
        }
        private int _totalWorksInProgress;

        public int TotalWorksInProgress
        {
            get { return _totalWorksInProgress; }
            set { Set(() => TotalWorksInProgress, ref _totalWorksInProgress, value); }
        }
        private int _totalWorksCompleted;

        public int TotalWorksCompleted
        {
            get { return _totalWorksCompleted; }
            set { Set(() => TotalWorksCompleted, ref _totalWorksCompleted, value); }
        }
        private int _avgWorkAddedPerWeek;

        public int AvgWorkAddedPerWeek
        {
            get { return _avgWorkAddedPerWeek; }
            set { Set(() => AvgWorkAddedPerWeek, ref _avgWorkAddedPerWeek, value); }
        }
        
    }
}
