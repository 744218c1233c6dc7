/*
 * Shows a list of user notifications that arrives as a navigation parameter, and reloads that list
 * from the view model on later resumes. OnCreate stores the passed collection on the view model,
 * binds it through LoadUserNotificationData and sets a flag so that the first resume skips
 * reloading. Each later resume subscribes to the load command's CanExecuteChanged and runs the
 * command; once the command can execute again, the refreshed collection is rebound. While the
 * activity is started it also answers the view model's dialog requests: snackbar, message box,
 * decision, and opening or closing a progress dialog.
 */
using Android.App;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Ioc;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using JimBobBennett.MvvmLight.AppCompat;
using CommonServiceLocator;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Views.Animations;
using Android.OS;
using Android.Graphics;
using Android.Util;
using static Android.Views.View;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using GalaSoft.MvvmLight.Views;

namespace ObmeVo.Accelerate.Droid.Activities
{
    /// <summary>
    /// ConfigurationChanges lists orientation and screen size, so those changes are delivered to
    /// the running activity and do not recreate it and rerun OnCreate.
    /// </summary>
    [Activity(Label = "@string/notification_name",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class UserNotificationActivity : BaseActivity
    {
        private View _currentView;

        /// <summary>
        /// Looks up the window's content root on first use and caches it; it serves as the anchor
        /// for snackbars and dialogs.
        /// </summary>
        public View CurrentView => _currentView ?? (_currentView = FindViewById(Android.Resource.Id.Content));

        protected override int LayoutResource => Resource.Layout.activity_notification;

        public UserNotificationViewModel UserNotificationViewModel => App.Locator.UserNotificationViewModel;
        /// <summary>
        /// The cast exposes GetAndRemoveParameter, which OnCreate uses to read the collection
        /// passed by the caller.
        /// </summary>
        public AppCompatNavigationService NavigationService => (AppCompatNavigationService)ServiceLocator.Current.GetInstance<INavigationService>();


        protected override void SetPlatformParametersOnViewModel()
        {
            UserNotificationViewModel.PlatformParameters = new Microsoft.IdentityModel.Clients.ActiveDirectory.PlatformParameters(this);
        }

        private ListView listUserNotification;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is the toolbar's up button; it goes back through the view model, and other
            // items fall through to the base handling.
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    UserNotificationViewModel.GoBack();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set before the first resume so that OnAccelerateResumeSuccess sees it and does not
            // reload data that was just bound from the parameter.
            UserNotificationViewModel.IgnoreUserNotificationResults = true;

            //Get Navigation parameters
            var param = NavigationService.GetAndRemoveParameter(Intent);


            // A null parameter leaves the collection null, and LoadUserNotificationData then
            // clears the list.
            UserNotificationViewModel.UserNotificationLite = (ObservableCollection<UserNotificationLite>)param;
            LoadUserNotificationData(UserNotificationViewModel.UserNotificationLite);
        }

        protected override void OnAccelerateResumeSuccess()
        {
            // Only the first resume after creation takes this branch; it clears the flag, so every
            // later resume reloads.
            if (UserNotificationViewModel.IgnoreUserNotificationResults)
            {
                UserNotificationViewModel.IgnoreUserNotificationResults = false;
                return;
            }

            //Load data to populate Adapter for listview
            UserNotificationViewModel.LoadUserNotificationResultsCommand.CanExecuteChanged += OnUserNotificationExecuteChanged;
            UserNotificationViewModel.LoadUserNotificationResultsCommand.Execute(null);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Pairs with the subscription made on resume, so repeated resumes do not stack
            // handlers; removing a handler that was never added is a no-op in C#.
            UserNotificationViewModel.LoadUserNotificationResultsCommand.CanExecuteChanged -= OnUserNotificationExecuteChanged;
        }

        private void OnUserNotificationExecuteChanged(object sender, EventArgs e)
        {
            // CanExecute returning true is taken to mean loading has finished; the view model's
            // refreshed collection is then cached and rebound.
            if (UserNotificationViewModel.LoadUserNotificationResultsCommand.CanExecute(null))
            {
                _userNotificationLite = UserNotificationViewModel.UserNotificationLite;
                LoadUserNotificationData(_userNotificationLite);
            }

        }

        protected override void OnStart()
        {
            base.OnStart();
            // Subscribed on start and removed on stop, so dialog requests are only handled while
            // the screen is visible.
            UserNotificationViewModel.OnUserNotificationViewModelChanged += UserNotificationViewModelOn_OnUserNotificationViewModelChanged;
        }

        protected override void OnStop()
        {
            base.OnStop();
            UserNotificationViewModel.OnUserNotificationViewModelChanged -= UserNotificationViewModelOn_OnUserNotificationViewModelChanged;
            // A stopped screen no longer hears the ProgressClose of a progress dialog still open,
            // so that dialog is closed here.
            _progressDialog?.Dismiss();
            _progressDialog = null;
        }

        private ProgressDialog _progressDialog;
        private ObservableCollection<UserNotificationLite> _userNotificationLite;

        /// <summary>
        /// Turns a view model request into UI according to mode and returns the outcome that the
        /// view model awaits.
        /// </summary>
        private async Task<DialogResult> UserNotificationViewModelOn_OnUserNotificationViewModelChanged(string msg, string title, DialogMode mode)
        {
            switch (mode)
            {
                case DialogMode.Toast:
                    // Only this exact message rebinds the list before the snackbar is shown; any
                    // other toast only shows the snackbar.
                    if (msg == "User notification deleted successfully.")
                    {
                        LoadUserNotificationData(UserNotificationViewModel.UserNotificationLite);
                    }
                    var snackBar = Snackbar.Make(CurrentView, msg, Snackbar.LengthLong);
                    snackBar.View.SetBackgroundColor(Color.LightGreen);
                    snackBar.View.FindViewById<TextView>(Resource.Id.snackbar_text).SetTextColor(Color.Black);
                    snackBar.Show();
                    break;

                case DialogMode.Alert:
                    await SimpleIoc.Default.GetInstance<IDialogService<View>>().ShowMessageBox(CurrentView, "", msg);
                    break;

                case DialogMode.Decision:
                    // Decision is the only mode that returns the user's choice; it shows fixed
                    // string resources rather than msg and title.
                    return await SimpleIoc.Default.GetInstance<IDialogService<View>>().ShowDeclaration(CurrentView, Resource.String.dialog_title_complete_work, Resource.String.dialog_message_complete_work);

                case DialogMode.ProgressImage:
                    // The reference is kept so that ProgressClose or OnStop can dismiss this
                    // dialog.
                    _progressDialog = ProgressDialog.Show(this, title, msg, true);
                    break;

                case DialogMode.ProgressClose:
                    _progressDialog?.Dismiss();
                    _progressDialog = null;
                    break;

                default:
                    // Any mode not listed here throws instead of being ignored.
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
            // Every mode except Decision reaches this line and reports Ok.
            return DialogResult.Ok;//in android there is no any option for No.so we send onething true by default
        }

        private void LoadUserNotificationData(ObservableCollection<UserNotificationLite> userNotifications)
        {
            // A null or empty collection sets the adapter to null so the list shows nothing;
            // otherwise a new adapter gets a List copy made by ToList.
            if (userNotifications!=null && userNotifications.Count > 0)
            {
                listUserNotification = FindViewById<ListView>(Resource.Id.notification);
                listUserNotification.Adapter = new UserNotificationAdapter(this, userNotifications.ToList());
            }
            else
            {
                listUserNotification = FindViewById<ListView>(Resource.Id.notification);
                listUserNotification.Adapter = null;
            }

        }
    }
}
