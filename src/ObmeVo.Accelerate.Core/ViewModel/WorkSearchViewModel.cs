/*
 * Backs the work-search screen. It loads the user's job statistics and pages of best-fit jobs
 * through the job service, appending them to a private observable list that the view sees only
 * through a read-only wrapper. The constructor builds fresh criteria and empty lists, then listens
 * on the messenger for two return-without-change notifications, which set flags asking views to
 * keep their current results. The best-fit criteria and the search method share one filter
 * collection, so filters returned by a search end up in the criteria. The all-works fields live in
 * the base class; this class only creates and clears them. Each loading flag disables its command
 * while its request runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.Extensions;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Contracts.Platform;

using GalaSoft.MvvmLight.Views;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class WorkSearchViewModel : BaseWorkViewModel
    {
        private int _bestFitTotalCount;
        private ReadOnlyObservableCollection<Job> _bestFitReadOnlySearchResults;
        private ObservableCollection<Job> _bestSearchResults;
        private ObservableCollection<SearchFilter> _bestFitSearchFilters;
        
        public bool IgnoreBestFitResetSearchResults { get; set; }

        public WorkSearchViewModel (ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService, IJobService jobService)
            : base(logger, navigationService, authorizationService, jobService)
        {
            // Criteria and lists are built before the messenger registration, so a message
            // arriving right away never finds them missing.
            ResetCriteria();
            ResetResults();
            // The handler receives every NotificationMessage<string> sent through
            // Messenger.Default, not only the two it acts on.
            Messenger.Default.Register<NotificationMessage<string>>(this, OnNoDataChangedMessageRecieved);
            
        }

        /// <summary>
        /// Either notification sets both ignore flags, whichever list the user came back from. Any
        /// other text leaves the flags unchanged; in this class, only ResetCriteria clears them.
        /// </summary>
        public void OnNoDataChangedMessageRecieved(NotificationMessage<string> notificationData)
        {
            if(notificationData.Notification.Equals("FILTER_BACK_WITH_NO_DATA_CHANGE") ||
               notificationData.Notification.Equals("WORK_DETAIL_BACK_WITH_NO_DATA_CHANGE"))
            {
                IgnoreBestFitResetSearchResults = true;
                IgnoreAllWorksResetSearchResults = true;
            }

        }
        #region Models
        private UserStatistics _userJobStatistics = new UserStatistics();
        public UserStatistics UserJobStatistics
        {
            get { return _userJobStatistics; }
            set { _userJobStatistics = value; }
        }
        #endregion

        #region Commands
        private bool _loadingUserJobStatistics;
        private RelayCommand _loadUserJobStatisticsCommand;
        public bool IsLoadingUserJobStatistics
        {
            get
            {
                return _loadingUserJobStatistics;
            }
            set
            {
                _loadingUserJobStatistics = value;
                // The command getter creates the command on first read, so setting this flag
                // before the command exists is safe.
                LoadUserJobStatisticsCommand.RaiseCanExecuteChanged();
            }
        }
        public RelayCommand LoadUserJobStatisticsCommand
        {
            get
            {
                // The can-execute check reads the loading flag, so the command refuses to run
                // again while a load is in progress.
                return _loadUserJobStatisticsCommand ?? (_loadUserJobStatisticsCommand = new RelayCommand(async () => await LoadUserJobStatisticsCommandImplementation(),
                    () => !IsLoadingUserJobStatistics));
            }
        }

        private async Task LoadUserJobStatisticsCommandImplementation()
        {
            try
            {
                IsLoadingUserJobStatistics = true;
                // The result goes straight into the field, bypassing the UserJobStatistics setter.
                _userJobStatistics = await _jobService.GetUserStatistics();             
            }
            catch (Exception)
            {
                // A failed request keeps the statistics loaded before.
            }
            finally
            {
                IsLoadingUserJobStatistics = false;
            }
        }

        private bool _loadingBestFitSearchResults;
        private RelayCommand<SearchCriteriaRequest> _loadBestFitSearchResultsCommand;
        private SearchCriteriaRequest _bestFitSearchCriteria;
        public ReadOnlyObservableCollection<Job> BestFitSearchResults
        {
            get { return _bestFitReadOnlySearchResults; }
        }
        public int BestFitTotalCount
        {
            get { return _bestFitTotalCount; }
        }
        
        public bool IsLoadingBestFitSearchResults
        {
            get
            {
                return _loadingBestFitSearchResults;
            }
            set
            {
                _loadingBestFitSearchResults = value;
                LoadBestFitSearchResultsCommand.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand<SearchCriteriaRequest> LoadBestFitSearchResultsCommand
        {
            get
            {
                return _loadBestFitSearchResultsCommand ?? (_loadBestFitSearchResultsCommand = new RelayCommand<SearchCriteriaRequest>(async searchRequest => await LoadBestFitSearchResultsCommandImplementation(searchRequest),
                    searchRequest => !IsLoadingBestFitSearchResults));
            }
        }

        /// <summary>
        /// Appends one page of results. If the list already holds jobs, a null progress row is
        /// first added at the end; for example, with 20 jobs it sits at index 20. The new jobs are
        /// added after it, so it stays at index 20, and finally removes it there. On the first page
        /// the list is empty, so no placeholder is added and progressIndex stays 0.
        /// </summary>
        private async Task LoadBestFitSearchResultsCommandImplementation(SearchCriteriaRequest request)
        {
            var progressIndex = 0;
            try
            {
                IsLoadingBestFitSearchResults = true;

                if (_bestSearchResults != null && _bestSearchResults.Count > 0)
                {
                    _bestSearchResults.Add(null);
                    progressIndex = _bestSearchResults.Count - 1;
                }

                // A null request throws here and is caught below, leaving the list and filters as
                // they were.
                var response = await _jobService.GetJobSearchResults(request.GetSearchRequest());

                // The filters are cleared before the response is checked, so a null response
                // leaves the shared filter collection empty.
                _bestFitSearchFilters.Clear();
                if (response != null)
                {                   
                    // The total is replaced even when the page brings no jobs.
                    _bestFitTotalCount = response.TotalCount;
                    if (response.Jobs != null && response.Jobs.Count > 0)
                    {
                        // Jobs are appended, not swapped in, so pages accumulate until
                        // ResetBestFitResults clears the list.
                        _bestSearchResults.AddRange(response.Jobs);
                    }
                    if (response.Filters != null && response.Filters.Count > 0)
                    {
                        _bestFitSearchFilters.AddRange(response.Filters);
                    }
                }
            }
            catch (Exception)
            {
                // A failed search keeps the list as it was; the view shows it once the command
                // can run again.
            }
            finally
            {
                // The placeholder is never at index 0, so a value of 0 means none was added.
                if (progressIndex > 0)
                {
                    _bestSearchResults.RemoveAt(progressIndex);
                }
                IsLoadingBestFitSearchResults = false;
            }
        }

        public SearchCriteriaRequest BestFitSearchCriteria
        {
            get
            {
                return _bestFitSearchCriteria;
            }
            set
            {
                _bestFitSearchCriteria = value;
            }
        }

        #endregion

        #region Extensions

        /// <summary>
        /// Both lists are cleared in place, so any read-only wrapper the view already bound to
        /// stays connected.
        /// </summary>
        public override void ResetResults()
        {
            base.ResetResults();
            ResetBestFitResults();
            ResetAllWorksResults();
        }

        public void ResetBestFitResults()
        {
            _bestFitTotalCount = 0;
            if (_bestSearchResults != null)
            {
                _bestSearchResults.Clear();
            }
            else
            {
                // The list and its wrapper are created only on the first call; later calls keep
                // the same instances.
                _bestSearchResults = new ObservableCollection<Job>();
                _bestFitReadOnlySearchResults = new ReadOnlyObservableCollection<Job>(_bestSearchResults);
            }
        }

        public void ResetAllWorksResults()
        {
            _allWorkTotalCount = 0;
            if (_allWorkSearchResults != null)
            {
                _allWorkSearchResults.Clear();
            }
            else
            {
                _allWorkSearchResults = new ObservableCollection<Job>();
                _allWorkReadOnlySearchResults = new ReadOnlyObservableCollection<Job>(_allWorkSearchResults);
            }
        }

        public override void ResetCriteria()
        {
            base.ResetCriteria();
            // Each reset makes BestFit the active list type, which IsFilterSelected uses to choose
            // a filter set.
            CommonCriteria.WorkListType = "BestFit";
            _bestFitSearchCriteria = new SearchCriteriaRequest(CommonCriteria, true, false);
            // The new filter collection is held both in the field the search method fills and in
            // the criteria, so those two always share one instance.
            _bestFitSearchFilters = new ObservableCollection<SearchFilter>();
            _bestFitSearchCriteria.SearchFilters = _bestFitSearchFilters;

            _allWorksSearchCriteria = new SearchCriteriaRequest(CommonCriteria, false, false);
            _allWorkSearchFilters = new ObservableCollection<SearchFilter>();
            _allWorksSearchCriteria.SearchFilters = _allWorkSearchFilters;

            IgnoreBestFitResetSearchResults = false;
            IgnoreAllWorksResetSearchResults = false;
        }

        
        public void GoBack()
        {
            _navigationService.GoBack();
        }
        public void NavigateToWorkDetail (string jobId)
        {
            _navigationService.NavigateTo("WorkDetails", jobId);
        }

        /// <summary>
        /// Returns true as soon as any filter of the active list type has a selected value. Filters
        /// with null FilterValues are skipped. The result is false when there are no filters, or
        /// when WorkListType is neither BestFit nor AllWorks.
        /// </summary>
        public bool IsFilterSelected()
        {
            bool isfilterselected = false;

            ObservableCollection<SearchFilter> searchFilters = null;
            if (this.CommonCriteria.WorkListType == "BestFit")
            {
                searchFilters = this.BestFitSearchCriteria.SearchFilters;
            }
            else if (this.CommonCriteria.WorkListType == "AllWorks")
            {
                searchFilters = this.AllWorksSearchCriteria.SearchFilters;
            }

            if (searchFilters != null && searchFilters.Count > 0)
            {                
                foreach (SearchFilter filter in searchFilters)
                {
                    if (filter.FilterValues != null)
                    {
                        // Any() stops at the first selected value, and the break then ends the
                        // filter loop.
                        if ((from s in filter.FilterValues where s.IsSelected == true select s).Any())
                        {
                            isfilterselected = true;
                            break;
                        }
                    }
                }
            }

            return isfilterselected;
        }
        #endregion
    }
}
