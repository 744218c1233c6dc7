/*
 * Holds shared search settings (page size, search text, work list type) and turns them, plus a
 * paging index and a filter list, into a SearchRequest. GetSearchRequest copies flags and paging
 * values across and reduces the filters to clones that keep only their selected values.
 * SearchFilters must be assigned before GetSearchRequest is called, because the filter loop
 * enumerates it and a foreach over null throws.
 */
using ObmeVo.Accelerate.Contracts.Entities;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class SearchCriteria
    {
        /// <summary>
        /// The page size starts at the shared recycler page size unless a caller overrides it.
        /// </summary>
        private int _numberOfRecords = Constants.GeneralKeys.RecyclerPageSize;

        public int NumberOfRecords
        {
            get { return _numberOfRecords; }
            set { _numberOfRecords = value; }
        }

        public string SearchText { get; set; }

        public string WorkListType { get; set; }
    }

    public class SearchCriteriaRequest
    {
        private SearchCriteria _commonCriteria;

        public SearchCriteriaRequest(SearchCriteria commonCriteria, bool bestFit, bool myWorks)
        {
            this._commonCriteria = commonCriteria;
            this.BestFit = bestFit;
            this.MyWorks = myWorks;
        }

        private bool BestFit { get; set; }

        private bool MyWorks { get; set; }

        public int CurrentRecordIndex { get; set; }

        public ObservableCollection<SearchFilter> SearchFilters { get; set; }

        public SearchRequest GetSearchRequest()
        {
            SearchRequest searchRequest = new SearchRequest();
            searchRequest.BestFit = this.BestFit;
            searchRequest.StartRecordIndex = this.CurrentRecordIndex;
            searchRequest.MyWorks = this.MyWorks;
            searchRequest.Filters = RemoveUnSelectedFilters(this.SearchFilters);
            searchRequest.NoOfRecords = this._commonCriteria.NumberOfRecords;
            searchRequest.SearchText = this._commonCriteria.SearchText;

            // Only this exact, case-sensitive work list type sets WorksAsPerformer; for any other
            // value, including null, the request's own default stays.
            if (this._commonCriteria.WorkListType == "AllWorksApplied")
            {
                searchRequest.WorksAsPerformer = true;
            }

            return searchRequest;
        }

        /// <summary>
        /// Builds a new list, so the caller's collection and its filters are never modified; only
        /// the clones get reduced value lists.
        /// </summary>
        private System.Collections.Generic.List<SearchFilter> RemoveUnSelectedFilters(ObservableCollection<SearchFilter> searchFilters)
        {
            System.Collections.Generic.List<SearchFilter> selectedFilters = new System.Collections.Generic.List<SearchFilter>();
            foreach (SearchFilter item in searchFilters)
            {
                // The clone is made before the check and is simply dropped when the filter has no
                // selected value.
                SearchFilter filterToAdd = item.Clone();
                if (item.FilterValues != null && item.FilterValues.Any(s => s.IsSelected == true))
                {
                    selectedFilters.Add(filterToAdd);
                    if (item.FilterValues != null && item.FilterValues.Count > 0)
                    {
                        // For a filter with values A (selected) and B (not), the added clone
                        // carries just [A]; a filter with no selected values, or null values, does
                        // not appear at all.
                        filterToAdd.FilterValues = item.FilterValues.Where(c => c.IsSelected == true).ToList();
                    }
                }
            }

            return selectedFilters;
        }
    }
}
