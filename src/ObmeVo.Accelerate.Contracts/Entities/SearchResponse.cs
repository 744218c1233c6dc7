/*
 * Returns a list of jobs with a total count, the filter groups sent back with them and an error
 * message string.
 */
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class SearchResponse : BaseEntity
    {
        private IList<Job> _jobs;

        public IList<Job> Jobs
        {
            get { return _jobs; }
            set { Set(() => Jobs, ref _jobs, value); }
        }
        /// <summary>
        /// Set independently of Jobs, so it can differ from Jobs.Count, which gives the full match
        /// count apart from the page size.
        /// </summary>
        private int _totalCount;

        public int TotalCount
        {
            get { return _totalCount; }
            set { Set(() => TotalCount, ref _totalCount, value); }
        }
        private IList<SearchFilter> _filters;

        public IList<SearchFilter> Filters
        {
            get { return _filters; }
            set { Set(() => Filters, ref _filters, value); }
        }

        private string _ErrorMessage;

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { Set(() => ErrorMessage, ref _ErrorMessage, value); }
        }



    }
}
