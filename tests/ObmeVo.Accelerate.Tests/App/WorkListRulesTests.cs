using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using Xunit;

namespace ObmeVo.Accelerate.Tests.App
{
    // The no-change messages go through the process-wide Messenger: these tests run apart from the others.
    [CollectionDefinition(nameof(WorkListRulesTests), DisableParallelization = true)]
    public class WorkListRulesCollection { }

    [Collection(nameof(WorkListRulesTests))]
    public class WorkListRulesTests
    {
        private sealed class Rows : RecyclerView.Adapter
        {
            public int Count;
            public override int ItemCount => Count;
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) { }
            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) => new Row(new View(parent.Context));
            private sealed class Row : RecyclerView.ViewHolder { public Row(View view) : base(view) { } }
        }

        private sealed class Navigation : INavigationService
        {
            public int Backs;
            public string CurrentPageKey => null;
            public void GoBack() => Backs++;
            public void NavigateTo(string pageKey) { }
            public void NavigateTo(string pageKey, object parameter) { }
        }

        private static SearchFilter Filter(params bool[] selected) =>
            new SearchFilter { Type = "Skills", FilterValues = selected.Select((s, i) => new FilterAttribute { Text = "v" + i, IsSelected = s }).ToList() };

        // The list shows 5 rows from the top; the next page is asked for once they reach half the loaded rows.
        [Theory]
        [InlineData(10, 25, false, 10)] // 5 shown >= 10/2, more on the server: the next page starts at 10
        [InlineData(20, 25, false, -1)] // 5 shown < 20/2
        [InlineData(10, 10, false, -1)] // all loaded
        [InlineData(10, 25, true, -1)]  // a page is still loading
        public void ScrollAsksForTheNextPageOnlyPastHalfWhileMoreAreAvailable(int loaded, int available, bool loading, int expectedStart)
        {
            var recycler = new RecyclerView(null);
            var layout = new LinearLayoutManager(null, 1, false);
            recycler.SetLayoutManager(layout);
            recycler.SetAdapter(new Rows { Count = loaded });
            var criteria = new SearchCriteriaRequest(new SearchCriteria(), false, false);
            var starts = new List<int>();
            var command = new RelayCommand<SearchCriteriaRequest>(r => starts.Add(r.CurrentRecordIndex), r => !loading);
            var types = new List<string>();

            new WorkListRecyclerViewInfiniteScrollListener(layout, "AllWorks", criteria, null, command, t => { types.Add(t); return available; })
                .OnScrolled(recycler, 0, 100);

            Assert.Equal(new[] { "AllWorks" }, types);
            Assert.Equal(expectedStart < 0 ? new int[0] : new[] { expectedStart }, starts);
        }

        [Fact]
        public void FilterIsSetOnlyWhenTheShownListHasASelectedValue()
        {
            var search = new WorkSearchViewModel(null, null, null, null);
            search.BestFitSearchCriteria.SearchFilters.Add(new SearchFilter { Type = "Status" });
            search.BestFitSearchCriteria.SearchFilters.Add(Filter(false, true));
            search.AllWorksSearchCriteria.SearchFilters.Add(Filter(false, false));
            Assert.True(search.IsFilterSelected());

            search.CommonCriteria.WorkListType = "AllWorks";
            Assert.False(search.IsFilterSelected());
            search.AllWorksSearchCriteria.SearchFilters[0].FilterValues[1].IsSelected = true;
            Assert.True(search.IsFilterSelected());

            var mine = new WorkCreatedByMeViewModel(null, null, null, null);
            Assert.False(mine.IsWorksPostedFilterSelected());
            mine.AllWorksSearchCriteria.SearchFilters.Add(Filter(true));
            Assert.True(mine.IsWorksPostedFilterSelected());
            mine.CommonCriteria.WorkListType = "AllWorks";
            Assert.False(mine.IsWorksPostedFilterSelected());
        }

        [Fact]
        public void BackWithoutAChangeKeepsTheListsAndBackAfterAChangeReloadsThem()
        {
            var navigation = new Navigation();
            var search = new WorkSearchViewModel(null, navigation, null, null);
            var applied = new WorkAppliedViewModel(null, navigation, null, null);
            var filter = new WorkSearchFilterViewModel(null, navigation, null) { IsDirty = true };
            var details = new WorkDetailsViewModel(null, navigation, null, null) { IsDirty = true };

            filter.GoBack();
            details.GoBack();
            Assert.False(search.IgnoreBestFitResetSearchResults || search.IgnoreAllWorksResetSearchResults || applied.IgnoreAllWorksResetSearchResults);

            filter.IsDirty = false;
            filter.GoBack();
            Assert.True(search.IgnoreBestFitResetSearchResults && search.IgnoreAllWorksResetSearchResults);

            search.ResetCriteria();
            applied.ResetCriteria();
            Assert.False(search.IgnoreBestFitResetSearchResults || search.IgnoreAllWorksResetSearchResults);
            details.IsDirty = false;
            details.GoBack();
            Assert.True(search.IgnoreBestFitResetSearchResults && search.IgnoreAllWorksResetSearchResults && applied.IgnoreAllWorksResetSearchResults);
            Assert.Equal(4, navigation.Backs);
        }
    }
}
