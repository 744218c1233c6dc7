/*
 * Android implementation of the dialog contract using AlertDialog. Each method builds and shows a
 * dialog from the caller's thread, then returns a task that blocks on a ManualResetEventSlim until
 * a button or cancel handler sets it. Results travel through a captured local that the handlers
 * write before setting the event. Titles and messages pass through Html.FromHtml, so simple HTML
 * markup in them is rendered.
 */
using System;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using System.Threading;
using System.Threading.Tasks;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Core.Helpers;
using Android.Views.InputMethods;
using Android.Graphics;
using Android.Widget;
using Android.Util;

namespace ObmeVo.Accelerate.Droid.Services
{
    class DriodDialogService : IDialogService<View>
    {
        /// <summary>
        /// Shows the Dialog using ShowMessageBox instance variable.
        /// </summary>
        /// <param name="view">Input View</param>
        /// <param name="title">Title to be displayed</param>
        /// <param name="message">Message to be displayed</param>
        public Task ShowMessageBox(View view, string title, string message)
        {
            // Set by the OK button; the dialog is not cancelable, so OK is the only way to
            // complete the returned task.
            var resetEvent = new ManualResetEventSlim();
            new AlertDialog.Builder(view.Context)
            .SetTitle(Html.FromHtml(title))
            .SetMessage(Html.FromHtml(message))
            .SetCancelable(false)
            .SetPositiveButton("OK", (s, e) => { resetEvent.Set(); })
            .Create()
             .Show();

            // The blocking wait runs inside the task, not on the caller's thread, so the UI thread
            // stays free to handle the click.
            return Task.Factory.StartNew((a) =>
            {
                resetEvent.Wait();
            }, null);
        }

        private static void HideKeyPad(View view)
        {
            // Hides the soft keyboard for the window that holds the given view, found through its
            // window token.
            var Imm = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
            Imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
        public Task<DialogResult> ShowDeclaration(View view, string title, string message)
        {
            var mContext = view.Context;
            // Stays NO (the same value as CANCEL) if back or an outside touch cancels the dialog
            // without a button.
            var ret = DialogResult.NO;
            var resetEvent = new ManualResetEventSlim();
            var dialog = new AlertDialog.Builder(mContext)
            .SetTitle(Html.FromHtml(title))
            .SetMessage(Html.FromHtml(message))
            .SetNegativeButton("CANCEL", (a, b) => { ret = DialogResult.CANCEL; resetEvent.Set(); })
            .SetPositiveButton("ACCEPT", (s, e) => { ret = DialogResult.OK; resetEvent.Set(); })
            .Show();
            dialog.CancelEvent += (s, e) => { resetEvent.Set(); };
            // The message TextView is reached through the platform id after Show, so the dialog's
            // views already exist.
            var msgTv = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
            msgTv.SetTextSize(ComplexUnitType.Sp, 18);
            // SetPadding takes pixels, so the 16 is raw pixels on every screen density, while the
            // text size above is in sp.
            msgTv.SetPadding(16, 0, 16, 0);
            msgTv.Gravity = GravityFlags.FillHorizontal;
            Color negativeButtonColor = view.Context.Resources.GetColor(Resource.Color.primary_dark);
            dialog.GetButton((int)DialogButtonType.Positive).SetTextColor(Color.Orange);
            dialog.GetButton((int)DialogButtonType.Negative).SetTextColor(negativeButtonColor);
            HideKeyPad(view);

            // Completes with OK for ACCEPT, or CANCEL for the negative button or a cancel.
            return Task.Factory.StartNew((a) =>
            {
                resetEvent.Wait();
                return ret;
            }, null);

        }
        /// <summary>
        /// Show Declaration
        /// </summary>
        /// <param name="view">Input view</param>
        /// <param name="titleResId">Title Resource Id</param>
        /// <param name="messageResId">Message Resource Id</param>
        /// <returns>DialogResult</returns>
        public Task<DialogResult> ShowDeclaration(View view, int titleResId, int messageResId)
        {
            // Resolves both resource ids to strings through the view's context, then reuses the
            // string overload.
            var context = view.Context;
            var title = context.GetString(titleResId);
            var message = context.GetString(messageResId);
            return ShowDeclaration(view, title, message);
        }

        /// <summary>
        /// Shows a non-cancelable dialog with one button whose click asks positiveCallBack whether
        /// to close. The connectivity helper passes a check of the current connection, so tapping
        /// the button while still offline leaves the dialog open. The task completes with OK once
        /// the dialog closes.
        /// </summary>
        public Task<DialogResult> ShowModalMessage(View view, int titleId, int messageId, int buttonConfirmTextId, Func<bool> positiveCallBack)
        {
            var mContext = view.Context;
            var ret = DialogResult.NO;
            var resetEvent = new ManualResetEventSlim();
            var title = mContext.GetString(titleId);
            var message = mContext.GetString(messageId);
            var buttonConfimText = mContext.GetString(buttonConfirmTextId);
            // The positive button gets a null handler here because AlertDialog's own button
            // handler always dismisses the dialog; the real handler is attached to the button
            // after Show.
            AlertDialog dialog = new AlertDialog.Builder(mContext)
                .SetTitle(Html.FromHtml(title))
                .SetMessage(Html.FromHtml(message))
                .SetCancelable(false)
                .SetPositiveButton(buttonConfimText, (EventHandler<DialogClickEventArgs>)null)
                .Show();
            dialog.GetButton((int)DialogButtonType.Positive).Click += (sender, args) =>
            {
                bool isClose = true;
                // A null callback means every click closes the dialog.
                if (positiveCallBack != null)
                    isClose = positiveCallBack();
                // When the callback returns false, nothing changes: the event stays unset and the
                // dialog stays open for another try.
                if (isClose)
                {
                    ret = DialogResult.OK;
                    resetEvent.Set();
                    // The dialog is dismissed only here, since the built-in auto-dismiss was
                    // bypassed.
                    dialog.Dismiss();
                }
            };
            var msgTv = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
            msgTv.SetTextSize(ComplexUnitType.Sp, 18);
            msgTv.Gravity = GravityFlags.FillHorizontal;
            dialog.GetButton((int)DialogButtonType.Positive).SetTextColor(Color.Orange);
            dialog.GetButton((int)DialogButtonType.Negative).SetTextColor(Color.Orange);
            HideKeyPad(view);

            return Task.Factory.StartNew((a) =>
            {
                resetEvent.Wait();
                return ret;
            }, null);
        }
    }
}
