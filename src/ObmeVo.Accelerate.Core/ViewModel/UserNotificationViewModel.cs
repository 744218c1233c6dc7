/*
 * Drives a user notification screen. It loads the notification list from the job service, deletes
 * one notification at a time and opens the shortlist page for a notification's first job. Loading
 * and deleting each run through a relay command whose can-execute check reads an in-progress flag,
 * so bound controls can be disabled while a call is outstanding. Wait, result and close dialogs
 * are not shown here directly; they are requested through the OnUserNotificationViewModelChanged
 * event. A messenger subscription made in the constructor lets another page signal that it
 * returned without changing data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Services;
using GalaSoft.MvvmLight.Messaging;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class UserNotificationViewModel : BaseViewModel
    {


        private readonly IJobService _jobService;
        /// <summary>
        /// Within this class it is only ever set to true, by the messenger handler below; nothing
        /// here sets it back to false.
        /// </summary>
        public bool IgnoreUserNotificationResults { get; set; }
        protected ReadOnlyObservableCollection<UserNotificationLite> _userNotificationReadOnlyLite;
        protected ObservableCollection<UserNotificationLite> _userNotificationLite;

        public UserNotificationViewModel(ILogger logger,
            INavigationService navigationService,
            IAuthorizationService authorizationService, IJobService jobService) : base(logger, navigationService, authorizationService)
        {
            _jobService = jobService;
            // Registration happens once per instance. Every NotificationMessage<string> reaches
            // the handler, but it reacts only to the one text checked there.
            Messenger.Default.Register<NotificationMessage<string>>(this, OnNoDataChangedMessageRecieved);
        }

        public void OnNoDataChangedMessageRecieved(NotificationMessage<string> notificationData)
        {
            // String.Equals is an exact, case-sensitive ordinal comparison, so any other text, or
            // the same text in different casing, leaves the flag unchanged.
            if (notificationData.Notification.Equals("SHORTLIST_BACK_WITH_NO_DATA_CHANGE"))
            {
                IgnoreUserNotificationResults = true;
            }
        }

        protected override void SetServicePlatformParameters(Microsoft.IdentityModel.Clients.ActiveDirectory.IPlatformParameters platformParameters)
        {
            base.SetServicePlatformParameters(platformParameters);
            ((BaseService)_jobService).PlatformParameters = platformParameters;
        }



        /// <summary>
        /// For returning back to the previous page
        /// </summary>
        public void GoBack()
        {
            _navigationService.GoBack();
        }



        private bool _loadingUserNotificationResults;
        public bool IsLoadingUserNotificationResults
        {
            get { return _loadingUserNotificationResults; }
            // Raising CanExecuteChanged on every assignment makes bound controls re-query the
            // command, and the command's can-execute check returns false while a load is running.
            set
            {
                _loadingUserNotificationResults = value;
                LoadUserNotificationResultsCommand.RaiseCanExecuteChanged();
            }
        }

        private RelayCommand _loadUserNotificationResultsCommand;

        public RelayCommand LoadUserNotificationResultsCommand
        {
            get
            {
                // The command is created on first read and then cached, so every binding shares
                // one instance and the setter above raises CanExecuteChanged on that same
                // instance.
                if (_loadUserNotificationResultsCommand == null)
                {
                    _loadUserNotificationResultsCommand = new RelayCommand(async () =>
                    {
                        await LoadUserNotificationResultsCommandImplementation();
                    }, () => !IsLoadingUserNotificationResults);
                }
                return _loadUserNotificationResultsCommand;
            }
        }

        private async Task LoadUserNotificationResultsCommandImplementation()
        {
            try
            {
                // The finally block clears the flag even when GetUserNotification throws, so the
                // command becomes executable again. The exception is not caught here.
                IsLoadingUserNotificationResults = true;
                // The whole collection reference is replaced. The property setter raises no change
                // notification, so bindings see the new list only when they read the property
                // again.
                UserNotificationLite = await _jobService.GetUserNotification();
            }
            finally
            {
                IsLoadingUserNotificationResults = false;
            }
        }


        private ObservableCollection<UserNotificationLite> _notifications;
        public ObservableCollection<UserNotificationLite> UserNotificationLite
        {
            get { return _notifications; }
            set { _notifications = value; }

        }

        public ReadOnlyObservableCollection<UserNotificationLite> UserNotificationLiteResults
        {
            get
            {
                return _userNotificationReadOnlyLite;
            }
        }




        public void NavigateToShortlist(UserNotificationLite usernotification)
        {
            if (usernotification != null)
            {
                // Only the first job in the list is used. For example, a first entry with JobId 0
                // causes no navigation, while JobId 42 opens the shortlist page with 42 as its
                // parameter.
                if (usernotification.JobList.Count > 0)
                {
                    int jobId = usernotification.JobList[0].JobId;
                    if (jobId > 0)
                    {
                        _navigationService.NavigateTo("ShortlistPerformer", jobId);
                    }
                }
            }
        }

        public string Message { set; get; }

        private bool deleteUserNotificationInProgress;
        public bool DeleteUserNotificationInProgress
        {
            get { return deleteUserNotificationInProgress; }
            private set
            {
                deleteUserNotificationInProgress = value;
                DeleteUserNotification.RaiseCanExecuteChanged();
            }
        }
        private RelayCommand<UserNotificationLite> deleteUserNotification;

        public RelayCommand<UserNotificationLite> DeleteUserNotification =>
            deleteUserNotification ?? (deleteUserNotification = new RelayCommand<UserNotificationLite>(async (userNotification) => { await DeleteUserNotificationCommand(userNotification); },
                (userNotification) => !(DeleteUserNotificationInProgress)));


        private async Task DeleteUserNotificationCommand(UserNotificationLite userNotification)
        {
            // The steps run in order: show an indeterminate wait dialog, call the service, close
            // the wait dialog, then show the success or failure message.
            NotifyView("Deleting. Please wait...", "", DialogMode.Indeterminate);
            deleteUserNotificationInProgress = true;
            try
            {
                try
                {
                    OperationResponse response = await _jobService.DeleteNotification(userNotification);
                    NotifyView("", "", DialogMode.Close);
                    // Only a Success response code removes the item from the local collection, so
                    // a failed delete leaves the list unchanged.
                    Message = (response.ResponseCode == Constants.ResponseStatus.Success) ? "User notification deleted successfully." : "User notification delete failed.";
                    if (response.ResponseCode == Constants.ResponseStatus.Success)
                        UserNotificationLite.Remove(userNotification);
                    NotifyView(Message, "", DialogMode.Normal);
                    // Clearing the flag here stops the finally block from sending a second Close.
                    // If the call throws, the flag stays true, so after the catch shows its
                    // failure message the finally block sends a Close.
                    deleteUserNotificationInProgress = false;
                }
                catch
                {
                    await NotifyView("User notification delete failed.", "", DialogMode.Normal);
                }
            }
            finally
            {
                if (deleteUserNotificationInProgress)
                {
                    NotifyView("", "", DialogMode.Close);
                }
                deleteUserNotificationInProgress = false;
            }
        }

        /// <summary>
        /// Signature the view's handler must match. It receives the message text, a title and a
        /// mode; this class uses Indeterminate for waiting, Close and Normal.
        /// </summary>
        public delegate Task<DialogResult> UserNotificationViewModelChanged(string message, string title, DialogMode mode);

        public event UserNotificationViewModelChanged OnUserNotificationViewModelChanged;

        private Task<DialogResult> NotifyView(string msg, string title, DialogMode mode = DialogMode.Normal)
        {
            // The null-conditional invoke returns null when no handler is attached. With several
            // handlers attached, the result is the task of the last handler.
            return OnUserNotificationViewModelChanged?.Invoke(msg, title, mode);
        }

    }
}
