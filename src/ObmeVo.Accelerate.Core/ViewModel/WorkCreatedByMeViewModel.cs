/*
 * Drives the list of work created by the current user. It fixes the list type to
 * "AllWorksCreatedByMe", owns the search criteria, filters and result collection for that list,
 * and navigates back or to shortlisting. A Messenger subscription made in the constructor lets the
 * filter and shortlist screens report that they returned without changes. That report sets a flag,
 * and the next ResetCriteria clears it.
 */
using ObmeVo.Accelerate.Contracts.Platform;
using System;
using System.Linq;
using ObmeVo.Accelerate.Contracts.Entities;
using System.Collections.ObjectModel;
using ObmeVo.Accelerate.Contracts.Services;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;

namespace ObmeVo.Accelerate.Core.ViewModel
{
	public class WorkCreatedByMeViewModel : BaseWorkViewModel
	{
		public WorkCreatedByMeViewModel(ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService, IJobService jobService)
			: base(logger, navigationService, authorizationService, jobService)
		{
			ResetCriteria();
			ResetResults();
			Messenger.Default.Register<NotificationMessage<string>>(this, OnNoDataChangedMessageRecieved);
		}

		public void OnNoDataChangedMessageRecieved(NotificationMessage<string> notificationData)
		{
			if (notificationData.Notification.Equals("FILTER_BACK_WITH_NO_DATA_CHANGE") || notificationData.Notification.Equals("SHORTLIST_BACK_WITH_NO_DATA_CHANGE"))
			{
				IgnoreAllWorksResetSearchResults = true;
			}
		}
		public override void ResetResults()
		{
			base.ResetResults();
			if (_allWorkSearchResults != null)
			{
				// Clearing instead of replacing keeps the read-only wrapper bound to the same
				// collection; both are created only on the first call.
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
			CommonCriteria.WorkListType = "AllWorksCreatedByMe";
			_allWorksSearchCriteria = new SearchCriteriaRequest(CommonCriteria, false, true);
			// Each reset makes a fresh empty filter collection, so filters selected earlier are
			// dropped.
			_allWorkSearchFilters = new ObservableCollection<SearchFilter>();
			_allWorksSearchCriteria.SearchFilters = _allWorkSearchFilters;
			IgnoreAllWorksResetSearchResults = false;
		}

		public void GoBack()
		{
			this._navigationService.GoBack();
		}

		public void NavigateToShortlist(string jobId)
		{
			this._navigationService.NavigateTo("ShortlistPerformer", jobId);
		}

		public Boolean IsWorksPostedFilterSelected()
		{
			Boolean isFilterSelected = false;
			ObservableCollection<SearchFilter> filters = null;
			// For any other list type, filters stays null and the method returns false.
			if (CommonCriteria.WorkListType == "AllWorksCreatedByMe")
			{
				filters = AllWorksSearchCriteria.SearchFilters;
			}
			if (filters != null && filters.Count > 0)
			{
				foreach (SearchFilter filter in filters)
				{
					if (filter.FilterValues != null)
					{
						// Example: a single filter whose values are [unselected, selected] returns
						// true; filters with null values are skipped.
						if (filter.FilterValues.Any(s => s.IsSelected))
						{
							isFilterSelected = true;
							break;
						}
					}
				}
			}
			return isFilterSelected;
		}

	}
}
