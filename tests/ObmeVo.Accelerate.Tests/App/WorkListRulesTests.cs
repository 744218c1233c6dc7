/*
 * Checks when the work search and created-by-me models count a filter as set: only the criteria of
 * the list type currently shown are looked at, and only a value marked selected counts.
 */
using System.Linq;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.ViewModel;
using Xunit;

namespace ObmeVo.Accelerate.Tests.App
{
    public class WorkListRulesTests
    {
        /// <summary>
        /// Builds a Skills filter with one value per flag, with texts v0, v1 and so on, so
        /// Filter(false, true) has only its second value selected.
        /// </summary>
        private static SearchFilter Filter(params bool[] selected) =>
            new SearchFilter { Type = "Skills", FilterValues = selected.Select((s, i) => new FilterAttribute { Text = "v" + i, IsSelected = s }).ToList() };

        [Fact]
        public void FilterIsSetOnlyWhenTheShownListHasASelectedValue()
        {
            var search = new WorkSearchViewModel(null, null, null, null);
            search.BestFitSearchCriteria.SearchFilters.Add(new SearchFilter { Type = "Status" });
            search.BestFitSearchCriteria.SearchFilters.Add(Filter(false, true));
            search.AllWorksSearchCriteria.SearchFilters.Add(Filter(false, false));
            Assert.True(search.IsFilterSelected());

            // Switching WorkListType to AllWorks moves the check onto AllWorksSearchCriteria,
            // whose values are all unselected, so it reads false until one is ticked.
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
    }
}
