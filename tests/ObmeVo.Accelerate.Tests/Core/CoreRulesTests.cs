/*
 * Exercises view-model rules without the UI: how search criteria become a request, how load
 * commands end when every service call fails, and on which thread master data reaches the bound
 * lists. Service doubles are built with DispatchProxy, so one Invoke answers every interface
 * member. UiContext plays the UI thread's part: whatever is posted to it runs at once, and an
 * exception that an async void command hands it to throw is kept, so a test can assert that none
 * escaped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.ViewModel;
using Xunit;

namespace ObmeVo.Accelerate.Tests.Core
{
    public class CoreRulesTests
    {
        /// <summary>
        /// Each value gets the same string as Text and as FilterKey, so a test can compare either
        /// one.
        /// </summary>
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
            // Both StartRecordIndex and NoOfRecords are expected to read 20, and with the
            // AllWorksApplied list type the request marks the search as made by a performer.
            var request = new SearchCriteriaRequest(criteria, false, false) { SearchFilters = filters, CurrentRecordIndex = 20 }.GetSearchRequest();

            // The Status filter has no selected value and is left out altogether; Assert.Single
            // also rules out sending it with an empty list.
            var sent = Assert.Single(request.Filters);
            Assert.Equal("Skills", sent.Type);
            Assert.Equal(new[] { "C#" }, sent.FilterValues.Select(v => v.Text));
            // The bound collection still has both Skills values, so building the request does not
            // prune the filters the screen shows.
            Assert.Equal(2, filters[0].FilterValues.Count);
            Assert.True(request.WorksAsPerformer);
            Assert.Equal(20, request.StartRecordIndex);
            Assert.Equal(20, request.NoOfRecords);

            criteria.WorkListType = "AllWorks";
            // With the list type set to AllWorks the request no longer marks the search as made by
            // a performer.
            Assert.False(new SearchCriteriaRequest(criteria, true, false) { SearchFilters = filters }.GetSearchRequest().WorksAsPerformer);
        }

        /// <summary>A job service whose every call fails, as when the back end cannot be reached.</summary>
        public class FailingService : DispatchProxy
        {
            /// <summary>
            /// Builds a faulted Task&lt;T&gt; for whatever member was called. It picks the generic
            /// Task.FromException, closes it over the return type's single generic argument and
            /// hands it an HttpRequestException, so every member called must return a
            /// Task&lt;T&gt;.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                typeof(Task).GetMethods().Single(m => m.Name == nameof(Task.FromException) && m.IsGenericMethod)
                    .MakeGenericMethod(method.ReturnType.GetGenericArguments()[0]).Invoke(null, new object[] { new HttpRequestException("Connection refused") });
        }

        /// <summary>A job service that answers the master data at once.</summary>
        public class MasterDataService : DispatchProxy
        {
            /// <summary>
            /// Answers every member with the same master data as a completed task: two categories,
            /// one initiative, and two skills of types T and O.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) => Task.FromResult(new MasterData
            {
                Categories = new List<JobCategory> { new JobCategory { JobCategoryName = "Testing" }, new JobCategory { JobCategoryName = "Design" } },
                Initiatives = new List<JobInitiative> { new JobInitiative { JobInitiativeName = "Innovation Lab" } },
                Skills = new List<JobDomainTech> { new JobDomainTech { Name = "Technology|Mobile|Xamarin", Type = "T" }, new JobDomainTech { Name = "Gardening", Type = "O" } },
            });
        }

        /// <summary>The UI thread's context as far as an async void command goes: what it is handed to throw is kept.</summary>
        private sealed class UiContext : SynchronizationContext
        {
            public List<Exception> Uncaught { get; } = new List<Exception>();

            /// <summary>
            /// Runs the callback at once on the posting thread instead of queueing it, so an async
            /// void continuation and its exception happen inside the test's steps.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                // An async void method that throws posts the rethrow to the current context;
                // catching it here records it instead of letting it end the test run.
                try { d(state); } catch (Exception e) { Uncaught.Add(e); }
            }
        }

        /// <summary>Runs the steps with a UiContext as the thread's context and gives back what it was handed to throw.</summary>
        private static List<Exception> UncaughtIn(Action steps)
        {
            // The previous context is saved and restored in finally, so later code on this thread
            // is not left with a UiContext.
            var before = SynchronizationContext.Current;
            var context = new UiContext();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                steps();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(before);
            }
            // Read after the steps return; anything posted after the context was restored is not
            // in this list.
            return context.Uncaught;
        }

        [Fact]
        public void AFailedServiceCallEndsTheLoadCommandsWithoutAnUncaughtException()
        {
            Assert.Empty(UncaughtIn(() =>
            {
                // Every IJobService call returns a task faulted with HttpRequestException.
                var service = DispatchProxy.Create<IJobService, FailingService>();
                var market = new MarketPlaceViewModel(null, null, null, service);
                var told = new List<JobStatistics>();
                market.OnMarketJobStatisticsCompletion += statistics => told.Add(statistics);
                market.LoadUserJobStatisticsCommand.Execute(null);
                // A failed statistics load still raises the completion event exactly once, with
                // null.
                Assert.Null(Assert.Single(told));

                var search = new WorkSearchViewModel(null, null, null, service);
                search.LoadUserJobStatisticsCommand.Execute(null);
                search.LoadBestFitSearchResultsCommand.Execute(search.BestFitSearchCriteria);
                search.LoadAllWorkSearchResultsCommand.Execute(search.AllWorksSearchCriteria);
                // After the failed loads the command can run again, and the best-fit list stays
                // empty.
                Assert.True(search.LoadBestFitSearchResultsCommand.CanExecute(null));
                Assert.Empty(search.BestFitSearchResults);
            }));
        }

        [Fact]
        public void MasterDataFillsTheBoundListsOnTheCallersThreadAndAFailedLoadIsReported()
        {
            // Points the data folder at a fresh temporary directory, so settings kept by earlier
            // runs cannot answer the load.
            Environment.SetEnvironmentVariable("ACCELERATE_DATA_DIR", Directory.CreateTempSubdirectory("accelerate-").FullName);
            Assert.Empty(UncaughtIn(() =>
            {
                var failing = new PostJobViewModel(DispatchProxy.Create<IJobService, FailingService>(), null, null, null);
                var notices = new List<string>();
                failing.OnNotifyUser += (message, title, mode) => { notices.Add(message); return Task.FromResult(DialogResult.OK); };
                failing.LoadMasterDataCommand.Execute(null);
                var failingSkills = new SkillsandInterestViewModel(DispatchProxy.Create<IJobService, FailingService>(), DispatchProxy.Create<IUserService, FailingService>(), null, null, null);
                failingSkills.OnViewModelChanged += () => notices.Add(failingSkills.Message);
                failingSkills.LoadMasterDataCommand.Execute(null);
                failingSkills.LoadUserProfileResultsCommand.Execute(null);
                // The three failed loads are reported in this order: one notice from the post-work
                // model, then the skills and the interest areas from the skills model.
                Assert.Equal(new[] { "Work categories and skills load failed.", "Skills load failed.", "Interest area(s) load failed." }, notices);
            }));

            var service = DispatchProxy.Create<IJobService, MasterDataService>();
            var post = new PostJobViewModel(service, null, null, null);
            var skills = new SkillsandInterestViewModel(service, null, null, null, null);
            var threads = new List<int>();
            // Records the managed thread id of every collection change; the lock guards the list
            // in case a change is raised on another thread.
            NotifyCollectionChangedEventHandler changed = (sender, e) => { lock (threads) threads.Add(Environment.CurrentManagedThreadId); };
            foreach (INotifyCollectionChanged list in new object[] { post.SkillList, post.WorkCategoryList, post.InitiativeList, skills.SkillList })
                list.CollectionChanged += changed;

            post.LoadMasterDataCommand.Execute(null);
            skills.LoadMasterDataCommand.Execute(null);

            // The counts are checked right after Execute; with a completed task from the service,
            // the fill is expected to be done by then.
            Assert.Equal(2, post.WorkCategoryList.Count);
            Assert.Equal(2, skills.SkillList.Count);
            lock (threads)
            {
                Assert.NotEmpty(threads);
                // Every change, across all four lists, must have come from this test's own thread.
                Assert.All(threads, thread => Assert.Equal(Environment.CurrentManagedThreadId, thread));
            }
        }
    }
}
