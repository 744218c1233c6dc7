using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using HockeyApp;
using System;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.Helpers;
using ObmeVo.Accelerate.Contracts.Platform;
using GalaSoft.MvvmLight.Ioc;
using Plugin.Connectivity;
using Android.Widget;

namespace ObmeVo.Accelerate.Droid.Platform
{
    /// <summary>
    /// Utilities class
    /// </summary>
    public static class Utilities
    {
        private const string HockeyAppId = "<HOCKEYAPP_APP_ID>";
        /// <summary>
        /// boolean value 
        /// </summary>
        public static bool _isDisplayNetworkDialog = false;
        /// <summary>
        /// Hockey App registration and trace writting for crashes 
        /// </summary>
        /// <param name="activity">Input current activity</param>
        /// <param name="context">Input current application Context</param>
        public static void RegisterHockeyApp(Activity activity, Context context)
        {
            var listner = new AccelerateCrashManagerListner();

            CrashManager.Register(context, HockeyAppId, listner);

            CrashManager.Initialize(context, HockeyAppId, listner);

            TraceWriter.Initialize(listner);

            // Marking the exception handled stops the Android runtime from terminating after the
            // trace is written.
            AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
            {
                TraceWriter.WriteTrace(args.Exception);
                args.Handled = true;
            };

            // Managed unhandled exceptions are traced only; the process still ends.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                TraceWriter.WriteTrace(args.ExceptionObject);
            };

            // Traces faulted tasks whose exceptions were never observed.
            TaskScheduler.UnobservedTaskException += (sender, args) =>
            {
                TraceWriter.WriteTrace(args.Exception);
            };
        }
        /// <summary>
        /// Update mobile version of the app 
        /// </summary>
        /// <param name="activity">Current Activity</param>
        /// <param name="context">Current Application Context</param>
        public static void RegisterHockeyAppWithActivity(Activity activity, Context context)
        {
            // Sends any pending crash reports through the crash manager listener.
            CrashManager.Execute(context, new AccelerateCrashManagerListner());
            UpdateManager.Register(activity, HockeyAppId);
        }
        /// <summary>
        /// Method to display network connectivity dialog when connection is lost
        /// </summary>
        /// <param name="activity">Current Activity</param>
        /// <returns></returns>
        public static async Task<DialogResult> DisplayNetworkConnectivityDialog(Activity activity)
        {
            var retResult = DialogResult.NO;
            // A second caller while a dialog is showing gets NO at once instead of another dialog.
            if (!_isDisplayNetworkDialog)
            {
                var dialogService = SimpleIoc.Default.GetInstance<IDialogService<View>>();
                var contentView = activity.FindViewById<View>(Android.Resource.Id.Content);
                _isDisplayNetworkDialog = true;
                // Retry closes the dialog only when the device reports a connection, so the result
                // is OK only once connected.
                retResult = await dialogService.ShowModalMessage(contentView, Resource.String.connection_error_title, Resource.String.connection_error_message, Resource.String.connection_error_retry, () =>
                {
                    return CrossConnectivity.Current.IsConnected;
                });
                // Reset after the dialog closes so a later connection loss can show it again.
                _isDisplayNetworkDialog = false;
            }
            return retResult;
        }
        /// <summary>
        /// Method to display notifications
        /// </summary>
        /// <param name="notificationtype">Input notificationtype</param>
        /// <param name="jobtitle">Input jobtitle</param>
        /// <param name="ownername">Input ownername</param>
        /// <param name="SeekermailId">Input SeekermailId</param>
        /// <returns></returns>
        public static string DisplayUserNotification(int notificationtype, string jobtitle, string ownername, string SeekermailId)
        {

            string strNotificationMsg = string.Empty;

            // Returns HTML meant for Html.FromHtml; the values are concatenated without escaping.
            strNotificationMsg = "<b>" + jobtitle + "</b> : <br/>";
            // An unknown notification type yields only the bold title line.
            if (notificationtype == (int)NotificationType.EvaluateJobSeekerNoAction)
            {
                strNotificationMsg += "Please take a minute and evaluate " + SeekermailId + " for the work you created";
            }
            else if (notificationtype == (int)NotificationType.JobAcceptedByPoster)
            {
                strNotificationMsg += "Your Application has been approved by the " + ownername;
            }
            else if (notificationtype == (int)NotificationType.JobRejectedByPoster)
            {
                strNotificationMsg += "Your Application has been rejected by the " + ownername;
            }
            return strNotificationMsg;
        }
    }
}
