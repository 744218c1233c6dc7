using System.Collections.ObjectModel;
using System.Linq;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.ViewModel;
using Xunit;

namespace ObmeVo.Accelerate.Tests.Core
{
    public class CoreRulesTests
    {
        private static SearchFilter Filter(string type, params (string text, bool selected)[] values) =>
            new SearchFilter { Type = type, FilterValues = values.Select(v => new FilterAttribute { Text = v.text, FilterKey = v.text, IsSelected = v.selected }).ToList() };

        [Fact]
        public void SearchRequestSendsOnlySelectedFilterValues()
        {
            var filters = new ObservableCollection<SearchFilter>
            {
                Filter("Skills", ("C#", true), ("Java", false)),
                Filter("Status", ("Open", false), ("Closed", false)),
            };
            var criteria = new SearchCriteria { SearchText = "api", WorkListType = "AllWorksApplied" };
            var request = new SearchCriteriaRequest(criteria, false, false) { SearchFilters = filters, CurrentRecordIndex = 20 }.GetSearchRequest();

            var sent = Assert.Single(request.Filters);
            Assert.Equal("Skills", sent.Type);
            Assert.Equal(new[] { "C#" }, sent.FilterValues.Select(v => v.Text));
            Assert.Equal(2, filters[0].FilterValues.Count);
            Assert.True(request.WorksAsPerformer);
            Assert.Equal(20, request.StartRecordIndex);
            Assert.Equal(20, request.NoOfRecords);

            criteria.WorkListType = "AllWorks";
            Assert.False(new SearchCriteriaRequest(criteria, true, false) { SearchFilters = filters }.GetSearchRequest().WorksAsPerformer);
        }
    }
}
