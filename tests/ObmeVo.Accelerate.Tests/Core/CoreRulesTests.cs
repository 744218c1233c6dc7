using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Core.Helpers;
using ObmeVo.Accelerate.Core.Services;
using ObmeVo.Accelerate.Core.ViewModel;
using Plugin.Settings;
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

        [Fact]
        public void JobSkillsAreKeptForADayThenReloaded()
        {
            Environment.SetEnvironmentVariable("ACCELERATE_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
            var cache = typeof(Settings).GetField("jobSkills", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Settings.JobSkills = new ObservableCollection<JobDomainTech> { new JobDomainTech { Name = "Dev|Web|C#", Type = "T" } };

            var stored = CrossSettings.Current.GetValueOrDefault("settings_JobSkills", "");
            var expiry = Newtonsoft.Json.JsonConvert.DeserializeObject<CachedObject<List<JobDomainTech>>>(stored).Expiry;
            Assert.InRange(expiry, DateTime.UtcNow.AddHours(23), DateTime.UtcNow.AddHours(25));

            cache.SetValue(null, null);
            Assert.Equal("Dev|Web|C#", Assert.Single(Settings.JobSkills).Name);

            CrossSettings.Current.AddOrUpdateValue("settings_JobSkills", stored.Replace(expiry.Year.ToString(), (expiry.Year - 1).ToString()));
            cache.SetValue(null, null);
            Assert.Empty(Settings.JobSkills);
        }

        [Fact]
        public void PostJobReportsEachFailingRuleAndSendsNothing()
        {
            var model = new PostJobViewModel(new JobService(null), null, null, null);
            var errors = new Dictionary<string, IList<string>>();
            var notices = new List<DialogMode>();
            model.OnModelValidationError += e => errors[e.Property] = e.Error;
            model.OnNotifyUser += (m, t, mode) => { notices.Add(mode); return System.Threading.Tasks.Task.FromResult(DialogResult.Cancel); };

            model.PostJobCommand.Execute(null);

            Assert.Equal("Please enter title.", errors["Title"].Single());
            Assert.Equal("Please enter description.", errors["Description"].Single());
            Assert.Equal("Please select at least one skill.", errors["JobSkillList"].Single());
            Assert.Equal("Please select work category.", errors["WorkCategory"].Single());
            Assert.Equal("Hours should be greater than 0.", errors["Hours"].Single());
            Assert.Empty(notices);

            model.Title = "t";
            model.Description = "d";
            model.JobSkillList.Add(new JobDomainTech { Name = "x", Type = "O" });
            model.WorkCategory = new JobCategory();
            model.HoursText = "12.5";
            model.PostJobCommand.Execute(null);
            Assert.All(errors.Values, e => Assert.Null(e.Single()));
            Assert.Equal(new[] { DialogMode.Declaration, DialogMode.Message }, notices);
        }

        [Fact]
        public void HoursTextParsesNumbersAndKeepsTheValueOnText()
        {
            var model = new PostJobViewModel(new JobService(null), null, null, null);
            model.HoursText = "8";
            Assert.Equal(8, model.Hours);
            model.HoursText = "abc";
            Assert.Equal(8, model.Hours);
            model.HoursText = " ";
            Assert.Equal(0, model.Hours);
            Assert.Equal(string.Empty, model.HoursText);
        }
    }
}
