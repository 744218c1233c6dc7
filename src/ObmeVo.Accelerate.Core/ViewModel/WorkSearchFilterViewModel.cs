/*
 * Holds the filter list shown on the filter screen. When the user leaves without changes, it tells
 * listeners over the default Messenger before navigating back.
 */
using System;
using System.Collections.ObjectModel;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Services;
using GalaSoft.MvvmLight.Messaging;

namespace ObmeVo.Accelerate.Core.ViewModel
{
	public class WorkSearchFilterViewModel : BaseViewModel
	{
		private ObservableCollection<SearchFilter> _filters;
		public Boolean IsDirty { get; set; }

		public WorkSearchFilterViewModel(ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService)
			: base(logger, navigationService, authorizationService)
		{

		}

		public void GoBack()
		{
			// IsDirty is never set in this class; whoever edits Filters must set it, or every back
			// navigation reports no change.
			if (!IsDirty)
			{
				NotificationMessage<string> noDataChangeResponse = new NotificationMessage<string>("FILTER_BACK_WITH_NO_DATA_CHANGE", "FILTER_BACK_WITH_NO_DATA_CHANGE");
				// WorkCreatedByMeViewModel matches this text and sets its
				// IgnoreAllWorksResetSearchResults flag.
				Messenger.Default.Send(noDataChangeResponse);
				
			}
			this._navigationService.GoBack();
		}

		public ObservableCollection<SearchFilter> Filters
		{
			get { return _filters; }
			set
			{
				_filters = value;
			}
		}

	}
}
