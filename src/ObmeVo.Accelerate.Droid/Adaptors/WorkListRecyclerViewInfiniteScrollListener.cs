/*
 * Scroll listener that pages more jobs into a work list before the user reaches the end. It shares
 * the search request object with the caller and moves that request's record index forward before
 * running the load command. On each scroll it asks a supplied function for the total count
 * available to this fragment's list.
 */
using System;
using System.Collections.ObjectModel;
using Android.Support.V7.Widget;
using GalaSoft.MvvmLight.Command;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Enum;
using ObmeVo.Accelerate.Core.ViewModel;

namespace ObmeVo.Accelerate.Droid.Adaptors
{
    public class WorkListRecyclerViewInfiniteScrollListener : RecyclerView.OnScrollListener
    {
        private LinearLayoutManager _layoutManager;
        private string _fragmentType;

        /// <summary>
        /// The same request instance is updated and sent on every page load.
        /// </summary>
        private SearchCriteriaRequest _searchCriteriaRequest;
        private ReadOnlyObservableCollection<Job> _workListSearchResults;
        private RelayCommand<SearchCriteriaRequest> _loadWorkListCommand;
        private Func<string, int> _funcTotalAvailableCount;

        public WorkListRecyclerViewInfiniteScrollListener(LinearLayoutManager layoutManager, string fragmentType, SearchCriteriaRequest searchCriteriaRequest, ReadOnlyObservableCollection<Job> workListSearchResults, RelayCommand<SearchCriteriaRequest> loadWorkListCommand, Func<string, int> funcTotalAvailableCount)
        {
            _layoutManager = layoutManager;
            _fragmentType = fragmentType;
            _searchCriteriaRequest = searchCriteriaRequest;
            _workListSearchResults = workListSearchResults;
            _loadWorkListCommand = loadWorkListCommand;
            _funcTotalAvailableCount = funcTotalAvailableCount;
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            int visibleItemCount = recyclerView.ChildCount;
            int totalItemCount = recyclerView.GetAdapter().ItemCount;
            int firstVisibleItem = _layoutManager.FindFirstVisibleItemPosition();
            int totalAvailableCount = _funcTotalAvailableCount.Invoke(_fragmentType);

            // Example: with 20 rows loaded, the first visible at 6 and 5 on screen, 11 >= 10
            // holds. If the command can run and more than 20 are available, the next page is
            // requested. The halving uses integer division, so 21 rows also give 10.
            if (visibleItemCount + firstVisibleItem >= (totalItemCount / 2)//Preloads the content before reaching end of the screen
                && _loadWorkListCommand.CanExecute(null)
                && totalItemCount < totalAvailableCount)
            {
                // The next page starts at the count already held, for example index 20 after 20
                // rows.
                _searchCriteriaRequest.CurrentRecordIndex = totalItemCount;
                _loadWorkListCommand.Execute(_searchCriteriaRequest);
            }
        }
    }
}
