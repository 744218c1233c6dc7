/*
 * Holds the search criteria and result list for the applied-work listing, on top of a shared work
 * view-model base. The constructor sets the criteria list type to AllWorksApplied, creates the
 * result collections and subscribes to string notification messages. Those messages raise a flag
 * that tells the base to skip resetting results. Two helpers navigate back or open the shortlist
 * page for a job id.
 */
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using GalaSoft.MvvmLight.Messaging;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class WorkAppliedViewModel : BaseWorkViewModel
    {
        public WorkAppliedViewModel(ILogger logger,
            INavigationService navigationService,
            IAuthorizationService authorizationService, IJobService jobService) : base(logger, navigationService, authorizationService, jobService)
        {
            ResetCriteria();
            ResetResults();
            Messenger.Default.Register<NotificationMessage<string>>(this, OnNoDataChangedMessageRecieved);
        }

        public bool IsDirty { get; set; }

        public void OnNoDataChangedMessageRecieved(NotificationMessage<string> notificationData)
        {
            // Any NotificationMessage<string> sets the flag, whatever its text. The notification
            // view model, by contrast, checks for one specific message.
            IgnoreAllWorksResetSearchResults = true;
        }

        public override void ResetResults()
        {
            base.ResetResults();
            // Clearing the list rather than replacing it keeps the read-only wrapper on the same
            // underlying collection, so existing bindings stay valid. Both collections are created
            // together only when none exists yet.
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

            CommonCriteria.WorkListType = "AllWorksApplied";
            // Each reset builds a fresh request with an empty filter collection, which drops any
            // filters added since the last reset.
            _allWorksSearchCriteria = new SearchCriteriaRequest(CommonCriteria, false, false);
            _allWorkSearchFilters = new ObservableCollection<SearchFilter>();
            _allWorksSearchCriteria.SearchFilters = _allWorkSearchFilters;
            IgnoreAllWorksResetSearchResults = false;
        }

        /// <summary>
        /// For returning back to the previous page
        /// </summary>
        public void GoBack()
        {
            _navigationService.GoBack();
        }

        //Navigate to Shortlist page with ID of JOB
        public void NavigateToShortlist(string jobId)
        {
            // The job id is passed to the page as a string here, whereas the notification view
            // model passes an int to the same page key.
            _navigationService.NavigateTo("ShortlistPerformer", jobId);
        }
    }
}
