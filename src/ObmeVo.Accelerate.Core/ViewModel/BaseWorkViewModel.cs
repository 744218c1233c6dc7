using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Extensions;
using ObmeVo.Accelerate.Core.Services;
using ObmeVo.Mobile.Client.Utilities.Authentication;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    /// <summary>
    /// Adds job search, autocomplete and filter state on top of the user profile handling. Results
    /// and filters are kept in observable collections so the UI updates as items are added.
    /// </summary>
    public abstract class BaseWorkViewModel : BaseViewModel
    {
        /// <summary>
        /// Public switch for derived view models and views; nothing in this class reads it.
        /// </summary>
        public bool IgnoreAllWorksResetSearchResults { get; set; }
        // Backing property for AllWork Autocomplete search results.
        private ReadOnlyObservableCollection<string> _allWorkAutoCompleteReadOnlySearchResults;

        // Property representing readonly AllWork Autocomplete search results.
        public ReadOnlyObservableCollection<string> AllWorkAutoCompleteSearchResults
        {
            get
            {
                return _allWorkAutoCompleteReadOnlySearchResults;
            }
        }

        // Backing property for AllWork search results collection.
        private ObservableCollection<string> _allWorkAutoCompleteSearchResults;

        // Backing field for job service.
        protected IJobService _jobService = null;
        // Backing field to keep track of all work search results
        protected int _allWorkTotalCount;

        // Backing property for AllWork search results.
        protected ReadOnlyObservableCollection<Job> _allWorkReadOnlySearchResults;

        // Backing property for AllWork search results collection.
        protected ObservableCollection<Job> _allWorkSearchResults;

        // Backing property for available AllWork filters.
        protected ObservableCollection<SearchFilter> _allWorkSearchFilters;

        private SearchCriteria _commonCriteria;

        public BaseWorkViewModel(ILogger logger, 
                                 INavigationService navigationService,
                                 IAuthorizationService authorizationService,
                                 IJobService jobService) : base(logger, navigationService, authorizationService)
        {

            _jobService = jobService;

        }

        /// <summary>
        /// Calls the base first so the authorization service also gets the parameters. The job
        /// service must derive from BaseService for the cast to work.
        /// </summary>
        protected override void SetServicePlatformParameters(IPlatformParameters platformParameters)
        {
            base.SetServicePlatformParameters(platformParameters);
            ((BaseService)_jobService).PlatformParameters = platformParameters;
        }

        /// <summary>
        /// Clears the existing collection instead of replacing it, so bindings to the read-only
        /// wrapper stay connected. Creates both on the first call; autocomplete results stay null
        /// until this runs.
        /// </summary>
        public virtual void ResetResults()
        {
            if (_allWorkAutoCompleteSearchResults != null)
            {
                _allWorkAutoCompleteSearchResults.Clear();
            }
            else
            {
                // Search results in observable collections for binding to UI.
                _allWorkAutoCompleteSearchResults = new ObservableCollection<string>();

                // Read-only search results collection.
                _allWorkAutoCompleteReadOnlySearchResults = new ReadOnlyObservableCollection<string>(_allWorkAutoCompleteSearchResults);
            }
        }

        /// <summary>
        /// Replaces the criteria with a new empty instance; anything holding the old instance keeps
        /// it.
        /// </summary>
        public virtual void ResetCriteria()
        {
             _commonCriteria = new SearchCriteria();
        }

        public SearchCriteria CommonCriteria
        {
            get { return _commonCriteria; }
            set { _commonCriteria = value; }
        }


        // Backing field for flag indicating whether AllWork autocomplete search is being loaded.
        private bool _loadingAllWorkAutoCompleteSearchResults;

        // Property to indicate whether AllWork autocomplete search is being loaded.
        public bool IsLoadingAllWorkAutoCompleteSearchResults
        {
            get
            {
                return _loadingAllWorkAutoCompleteSearchResults;
            }
            set
            {
                _loadingAllWorkAutoCompleteSearchResults = value;
                // Raised even though this command has no CanExecute check, so it only triggers a
                // re-query.
                LoadAllWorkAutoCompleteSearchResultsCommand.RaiseCanExecuteChanged();
            }
        }

        // Backing field for command to search AllWork.
        private RelayCommand<JobSearchAutoComplete> _loadAllWorkAutoCompleteSearchResultsCommand;

        // Property representing command to search jobs.
        public RelayCommand<JobSearchAutoComplete> LoadAllWorkAutoCompleteSearchResultsCommand
        {
            get
            {
                // If the backing field isn't instantiated, 
                // set it to a new relay command.
                if (_loadAllWorkAutoCompleteSearchResultsCommand == null)
                {
                    // No CanExecute is given, so this command can run while another autocomplete
                    // is loading.
                    _loadAllWorkAutoCompleteSearchResultsCommand =
                        new RelayCommand<JobSearchAutoComplete>((request) => LoadAllWorkAutoCompleteSearchResultsCommandImplementation(request));
                }

                return _loadAllWorkAutoCompleteSearchResultsCommand;
            }
        }

        // Implementation of command to search AllWork.
        private void LoadAllWorkAutoCompleteSearchResultsCommandImplementation(JobSearchAutoComplete request)
        {
            try
            {
                IsLoadingAllWorkAutoCompleteSearchResults = true;

                // The call blocks on Wait(), so the calling thread is held until suggestions
                // arrive. A faulted task rethrows as an AggregateException, wrapped when the
                // continuation reads Result.
                Task<List<string>> taskToGetSuggestions = _jobService.GetJobSearchAutoComplete(request);
               
                // Stays null if the service returns null.
                List<string> querySuggestions = null;

                // The old suggestions are kept when the service returns none, so an empty result
                // leaves the list unchanged. The list must have been created by ResetResults
                // before a non-empty result arrives.
                taskToGetSuggestions.ContinueWith(x =>
                {
                    querySuggestions = x.Result;
                }).Wait();


                // If search results are available...
                if (querySuggestions != null && querySuggestions.Count > 0)
                {
                    // Clear search results collections.
                    _allWorkAutoCompleteSearchResults.Clear();

                    // Load search results into observable collection to cause UI update.
                    _allWorkAutoCompleteSearchResults.AddRange(querySuggestions);
                }
            }
            finally
            {
                IsLoadingAllWorkAutoCompleteSearchResults = false;
            }
        }





        // Backing field for AllWork search criteria.
        protected SearchCriteriaRequest _allWorksSearchCriteria;

        // Property representing AllWork search criteria.
        public SearchCriteriaRequest AllWorksSearchCriteria
        {
            get
            {
                return _allWorksSearchCriteria;
            }
            set
            {
                _allWorksSearchCriteria = value;
            }
        }

        // Property representing AllWork search results.
        public ReadOnlyObservableCollection<Job> AllWorkSearchResults
        {
            get
            {
                return _allWorkReadOnlySearchResults;
            }
        }

        public int AllWorkTotalCount
        {
            get
            {
                return _allWorkTotalCount;
            }
        }

        // Backing field for flag indicating whether AllWork search is being loaded.
        private bool _loadingAllWorkSearchResults;

        // Property to indicate whether AllWork search is being loaded.
        public bool IsLoadingAllWorkSearchResults
        {
            get
            {
                return _loadingAllWorkSearchResults;
            }
            set
            {
                _loadingAllWorkSearchResults = value;
                LoadAllWorkSearchResultsCommand.RaiseCanExecuteChanged();
            }
        }

        // Backing field for command to search AllWork.
        private RelayCommand<SearchCriteriaRequest> _loadAllWorkSearchResultsCommand;

        // Property representing command to search jobs.
        public RelayCommand<SearchCriteriaRequest> LoadAllWorkSearchResultsCommand
        {
            get
            {
                // If the backing field isn't instantiated, 
                // set it to a new relay command.
                if (_loadAllWorkSearchResultsCommand == null)
                {
                    _loadAllWorkSearchResultsCommand =
                        new RelayCommand<SearchCriteriaRequest>(async (searchRequest) => await LoadAllWorkSearchResultsCommandImplementation(searchRequest),
                            (searchRequest) => !IsLoadingAllWorkSearchResults);
                }

                return _loadAllWorkSearchResultsCommand;
            }
        }

        // Implementation of command to search AllWork.
        private async Task LoadAllWorkSearchResultsCommandImplementation(SearchCriteriaRequest request)
        {
            // -1 means no placeholder was added; the finally only removes one when this was
            // changed.
            int loaderIndex = -1;
            try
            {
                IsLoadingAllWorkSearchResults = true;
                // A null item is added as a loading marker only when results are already shown,
                // which is the case when a further page is being requested. On the first page no
                // marker is added.
                if (_allWorkSearchResults != null && _allWorkSearchResults.Count > 0)
                {
                    _allWorkSearchResults.Add(null);
                    loaderIndex = _allWorkSearchResults.Count - 1;
                }

                // Results are appended, not replaced, so callers must clear them with ResetResults
                // before a new search. The request, the job result collection and the filter
                // collection must be non-null.
                SearchResponse searchResults =
                    await _jobService.GetJobSearchResults(request.GetSearchRequest());

                // Clear filters.
                _allWorkSearchFilters.Clear();

                // If search results are available...
                if (searchResults != null)
                {
                    // Get search results from search response.
                    _allWorkTotalCount = searchResults.TotalCount;

                    // If search results are available...
                    if (searchResults.Jobs != null && searchResults.Jobs.Count > 0)
                    {
                        // Load search results into observable collection to cause UI update.
                        _allWorkSearchResults.AddRange(searchResults.Jobs);
                    }

                    // Get available filters from search response.
                    // If filters are available...
                    if (searchResults.Filters != null && searchResults.Filters.Count > 0)
                    {
                        // Load search results into observable collection to cause UI update.
                        _allWorkSearchFilters.AddRange(searchResults.Filters);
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
                // The marker is removed from its recorded index. This assumes nothing was inserted
                // before it. Since the marker is only added to a list that already has an item,
                // its index is always at least 1.
                if (loaderIndex > 0)
                _allWorkSearchResults.RemoveAt(loaderIndex);
                IsLoadingAllWorkSearchResults = false;
            }
            
        }

        // Own implementation for while navigating from filter screen...
        public void NavigateToFilter(ObservableCollection<SearchFilter> filters)
        {
            if (filters != null && filters.Count > 0)
            {
                // Does nothing when there are no filters, so the filter screen never opens with an
                // empty list.
                _navigationService.NavigateTo("WorkSearchFilterActivity", filters);
            }
        }
    }
}
