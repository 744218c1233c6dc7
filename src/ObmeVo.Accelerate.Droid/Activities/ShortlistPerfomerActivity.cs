/*
 * Runs the Android screen where a user reviews the applicants shortlisted for one job and
 * approves, rejects or freezes it through the shared ShortlistPerformerViewModel. The job id comes
 * in through the navigation parameter in OnCreate, and the contents stay hidden until a resume
 * triggers the load command. Each command reports completion through CanExecuteChanged, and this
 * screen treats CanExecute becoming true as the moment to refresh the screen. The load and save
 * handlers are attached on each successful resume and detached in OnPause, so every resume cycle
 * attaches them once. Approve and reject leave a marker on the job detail that the save handler
 * reads afterwards to pick its message.
 */
namespace ObmeVo.Accelerate.Droid.Activities
{
    using Adaptors;
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using System;
    using CommonServiceLocator;
    using GalaSoft.MvvmLight.Views;
    using JimBobBennett.MvvmLight.AppCompat;
    using Helpers;
    using ObmeVo.Accelerate.Core;
    using Contracts.Entities;
    using Android.Widget;
    using Core.ViewModel;
    using Microsoft.IdentityModel.Clients.ActiveDirectory;
    using System.Linq;
    using Android.Views;
    using Android.Content;
    using Android.Graphics;
    using  Android.Support.Design.Widget;
    using Android.Runtime;

    /// <summary>
    /// The shortlist perfomer activity.
    /// </summary>
    [Activity(Label = "@string/shortlistperformer_title", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false)]
    public class ShortlistPerfomerActivity : BaseActivity
    {
        /// <summary>
        /// Looked up and given a fresh adapter each time a load completes.
        /// </summary>
        private ListView listShortlistApplicant;

        private TextView txtShortlistJobTitle;
        private ImageView imgShortlistStatus;
        private TextView txtShortlistHours;
        private TextView txtShortlistCount;
        /// <summary>
        /// Looked up in OnCreate and again after each completed load.
        /// </summary>
        private Button BtnApprove { get; set; }
        private Button BtnReject { get; set; }
        

        /// <summary>
        /// Holds the approve and reject buttons; it stays gone until a load completes.
        /// </summary>
        private LinearLayout linearButtonHolder;

        /// <summary>
        /// Read from App.Locator on every access, so all members use the same view model instance
        /// the locator hands out.
        /// </summary>
        private ShortlistPerformerViewModel ShortlistPerformerViewModel => App.Locator.ShortlistPerformerViewModel;
        private int JobId { get; set; }
        private ProgressBar _progressBar;

        /// <summary>
        /// Looked up on first use and cached in _progressBar after that.
        /// </summary>
        private ProgressBar ProgressBar => _progressBar
            ?? (_progressBar = FindViewById<ProgressBar>(Resource.Id.ProgressBar));

        /// <summary>
        /// The cast throws InvalidCastException if the registered INavigationService is of another
        /// type.
        /// </summary>
        public AppCompatNavigationService NavigationService => (AppCompatNavigationService)ServiceLocator.Current.GetInstance<INavigationService>();

        protected override int LayoutResource => Resource.Layout.ShortlistPerformer;

        protected override void SetPlatformParametersOnViewModel()
        {
            // The ADAL PlatformParameters takes this activity so sign-in prompts can be shown over
            // it.
            ShortlistPerformerViewModel.PlatformParameters = new PlatformParameters(this);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's home (up) button goes back through the view model; returning true
                // marks the item as handled.
                case Android.Resource.Id.Home:
                    ShortlistPerformerViewModel.GoBack();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Cleared at each creation; a successful save sets it again.
            ShortlistPerformerViewModel.IsDirty = false;
            var result = NavigationService.GetAndRemoveParameter(Intent);
            // The parameter must print as a whole number, for example "42" gives JobId 42; any
            // other text makes Convert.ToInt32 throw.
            JobId = Convert.ToInt32(result.ToString());
            txtShortlistJobTitle = FindViewById<TextView>(Resource.Id.txtShortlistJobTitle);
            imgShortlistStatus = FindViewById<ImageView>(Resource.Id.imgShortlistStatus);
            txtShortlistHours = FindViewById<TextView>(Resource.Id.txtShortlistHours);
            txtShortlistCount = FindViewById<TextView>(Resource.Id.txtShortlistCount);
            linearButtonHolder = FindViewById<LinearLayout>(Resource.Id.linearButtonHolder);
            BtnApprove = FindViewById<Button>(Resource.Id.btnApprove);
            BtnReject = FindViewById<Button>(Resource.Id.btnReject);
            
            BtnApprove.Click += BtnApprove_Click;
            BtnReject.Click += BtnReject_Click;
            // Buttons and the freeze action stay hidden until data arrives, so nothing can be
            // pressed against an unloaded job.
            linearButtonHolder.Visibility = ViewStates.Gone;
            var freezebtn = FindViewById<Button>(Resource.Id.btnFreeze);
            freezebtn.Click += BtnFreeze_Click;
            // Invisible still takes up layout space; the load handler shows it only for a job that
            // isn't frozen.
            freezebtn.Visibility = ViewStates.Invisible;
            HideShowContents(ViewStates.Invisible);
        }

        /// <summary>
        /// Toggles the job details container and the view1 divider together.
        /// </summary>
        private void HideShowContents(ViewStates viewstate)
        {
            FindViewById<LinearLayout>(Resource.Id.draftJobContainerLayout).Visibility = viewstate;
            FindViewById<View>(Resource.Id.view1).Visibility = viewstate;
        }

        protected override void OnAccelerateResumeSuccess()
        {

            // Subscriptions come before Execute, so a load that completes during Execute is still
            // seen.
            ShortlistPerformerViewModel.LoadShortlistPerfomerCommand.CanExecuteChanged += LoadShortlistPerfomerCommand_CanExecuteChanged;
            ShortlistPerformerViewModel.SaveShortlistPerformerCommand.CanExecuteChanged += SaveShortlistPerformerCommand_CanExecuteChanged;
            ShortlistPerformerViewModel.LoadShortlistPerfomerCommand.Execute(JobId);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Pairs with the subscriptions made on resume, so repeated pause and resume cycles
            // don't stack handlers.
            ShortlistPerformerViewModel.LoadShortlistPerfomerCommand.CanExecuteChanged -= LoadShortlistPerfomerCommand_CanExecuteChanged;
            ShortlistPerformerViewModel.SaveShortlistPerformerCommand.CanExecuteChanged -= SaveShortlistPerformerCommand_CanExecuteChanged;
        }

        private void SaveShortlistPerformerCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            if (ShortlistPerformerViewModel.SaveShortlistPerformerCommand.CanExecute(null))
            {
                // Only selected applicants of type AppServiceProvider count; selected applicants
                // of other types don't make the save count as a choice.
                var AppServiceCount = ShortlistPerformerViewModel.ShortlistJobDetail.Applicants.Count(x => x.UserType == Contracts.Entities.UserType.AppServiceProvider && x.IsSelected);
                if (AppServiceCount > 0)
                {
                    // The value set by the Approve click or the Reject click is still on the job
                    // detail when the save finishes, so it picks the matching toast.
                    if (ShortlistPerformerViewModel.ShortlistJobDetail.ActionPerformed == Constants.ApplicationStatus.Approved)
                    {
                        ShowToastMessage(GetString(Resource.String.ApproveProcess_Title));
                    }
                    else if (ShortlistPerformerViewModel.ShortlistJobDetail.ActionPerformed == Constants.ApplicationStatus.Rejected)
                    {
                        ShowToastMessage(GetString(Resource.String.RejectProcess_Title));
                    }
                    // Reloads the job so the list shows the saved statuses; the load handler then
                    // redraws the screen.
                    ShortlistPerformerViewModel.LoadShortlistPerfomerCommand.Execute(JobId);
                    ShortlistPerformerViewModel.IsDirty = true;
                }
                else
                {
                    // With no selected provider the job is not reloaded and IsDirty is left as it
                    // was.
                    ShowToastMessage(GetString(Resource.String.NoSelection_Msg) );
                }
            }
        }

        private void LoadShortlistPerfomerCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            if (ShortlistPerformerViewModel.LoadShortlistPerfomerCommand.CanExecute(null))
            {
                // Runs whenever the load command becomes executable again, after the first load
                // and after each reload that a save triggers.
                ProgressBar.Visibility = ViewStates.Gone;
                linearButtonHolder.Visibility = ViewStates.Gone;
                HideShowContents(ViewStates.Visible);

                if (ShortlistPerformerViewModel.ShortlistJobDetail != null)
                {
                    // For example JobId 42 and title "Paint" show "42: Paint"; 8 planned hours
                    // show "8 Hrs".
                    txtShortlistJobTitle.Text = ShortlistPerformerViewModel.ShortlistJobDetail.JobId.ToString() + ": " + ShortlistPerformerViewModel.ShortlistJobDetail.JobTitle;
                    txtShortlistHours.Text = ShortlistPerformerViewModel.ShortlistJobDetail.PlannedHours.ToString() + " Hrs";
                    if (!string.IsNullOrEmpty(ShortlistPerformerViewModel.ShortlistJobDetail.JobStatus))
                    {
                        // Compared in lower case, so "InProgress" or "INPROGRESS" show the open
                        // icon and any other non-empty status shows the completed icon; an empty
                        // status leaves the image as it was.
                        if (ShortlistPerformerViewModel.ShortlistJobDetail.JobStatus != null && ShortlistPerformerViewModel.ShortlistJobDetail.JobStatus.ToLower() == "inprogress")
                        {
                            imgShortlistStatus.SetImageResource(Resource.Drawable.open_jobs);
                        }
                        else
                        {
                            imgShortlistStatus.SetImageResource(Resource.Drawable.JobCompleted);
                        }
                    }
                    txtShortlistCount.Text = ShortlistPerformerViewModel.ShortlistJobDetail.AppliedCount.ToString();
                    listShortlistApplicant = FindViewById<ListView>(Resource.Id.listShortlistApplicant);
                    // The adapter gets a list copied from Applicants by ToList.
                    listShortlistApplicant.Adapter = new ShortlistApplicantAdapter(this, ShortlistPerformerViewModel.ShortlistJobDetail.Applicants.ToList());
                    // Counts provider applicants whether or not they are selected; it decides
                    // which buttons are offered.
                    var CurrentAvailableApplicantCount = ShortlistPerformerViewModel.ShortlistJobDetail.Applicants.Count(x => x.UserType == UserType.AppServiceProvider);
                    BtnApprove = FindViewById<Button>(Resource.Id.btnApprove);
                    linearButtonHolder.Visibility = ViewStates.Visible;
                    BtnReject = FindViewById<Button>(Resource.Id.btnReject);
                    // Three cases: no providers on a frozen job hides the whole holder; one or
                    // more providers shows approve and reject; no providers on an unfrozen job
                    // keeps the holder but makes both buttons invisible, so the freeze button can
                    // remain.
                    if (CurrentAvailableApplicantCount <= 0 && ShortlistPerformerViewModel.ShortlistJobDetail.FlgJobFreeze)
                    {
                        linearButtonHolder.Visibility = ViewStates.Gone;
                    }
                    else if (CurrentAvailableApplicantCount > 0)
                    {
                        BtnApprove.Visibility = ViewStates.Visible;
                        BtnReject.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        BtnApprove.Visibility = ViewStates.Invisible;
                        BtnReject.Visibility = ViewStates.Invisible;
                    }
                    var BtnFreeze = FindViewById<Button>(Resource.Id.btnFreeze);
                    // Shows the freeze button only for an unfrozen job; nothing here hides it
                    // again for a frozen one.
                    if (BtnFreeze != null && !(ShortlistPerformerViewModel.ShortlistJobDetail.FlgJobFreeze))
                    {
                        BtnFreeze.Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        private void BtnReject_Click(object sender, EventArgs e)
        {
            // The save completion handler reads this to choose the reject toast.
            ShortlistPerformerViewModel.ShortlistJobDetail.ActionPerformed = Constants.ApplicationStatus.Rejected;
            var progress = new ProgressDialog(this);
            progress.SetMessage(GetString(Resource.String.RejectProgress));
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.Indeterminate = true;
            progress.Show();

            // The dialog is handed to CancelWhenDone with the save command before Execute starts
            // the save.
            CancelWhenDone(progress, ShortlistPerformerViewModel.SaveShortlistPerformerCommand);

            // The whole job detail, with its selections and ActionPerformed, is sent to the save.
            ShortlistPerformerViewModel.SaveShortlistPerformerCommand.Execute(ShortlistPerformerViewModel.ShortlistJobDetail);
        }

        private void BtnApprove_Click(object sender, EventArgs e)
        {
            // The save completion handler reads this to choose the approve toast.
            ShortlistPerformerViewModel.ShortlistJobDetail.ActionPerformed = Constants.ApplicationStatus.Approved;
            var progress = new ProgressDialog(this);
            progress.SetMessage(GetString(Resource.String.ApproveProgress));
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.Indeterminate = true;
            progress.Show();

            // Same order as reject: the dialog is registered before the save starts.
            CancelWhenDone(progress, ShortlistPerformerViewModel.SaveShortlistPerformerCommand);

            ShortlistPerformerViewModel.SaveShortlistPerformerCommand.Execute(ShortlistPerformerViewModel.ShortlistJobDetail);
        }

        private void ShowToastMessage(string msg)
        {
            // The snackbar is anchored on the content root so it shows over the whole screen.
            Snackbar snack = Snackbar.Make(FindViewById(Android.Resource.Id.Content), msg, Snackbar.LengthLong);
            // Light green background with black text, the same styling the freeze completion
            // message uses.
            snack.View.SetBackgroundColor(Color.LightGreen);
            TextView tv = snack.View.FindViewById<TextView>(Android.Support.Design.Resource.Id.snackbar_text);
            tv.SetTextColor(Color.Black);
            snack.Show();
        }


        private void BtnFreeze_Click(object sender, EventArgs e)
        {
            // Sets the same ActionPerformed value that the approve click sets.
            ShortlistPerformerViewModel.ShortlistJobDetail.ActionPerformed = Constants.ApplicationStatus.Approved;
            var progress = new ProgressDialog(this);
            progress.SetMessage(GetString(Resource.String.FreezeProgress));
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.Indeterminate = true;
            progress.Show();
            // Attached before Execute, as the other commands here are, so a freeze that completes at once
            // still closes the dialog; it removes itself once run, so no later visit runs it again.
            EventHandler frozen = null;
            ShortlistPerformerViewModel.FreezeJobCommand.CanExecuteChanged += frozen =
                (s, eve) =>
                {
                    if (ShortlistPerformerViewModel.FreezeJobCommand.CanExecute(null))
                    {
                        ShortlistPerformerViewModel.FreezeJobCommand.CanExecuteChanged -= frozen;
                        progress.Cancel();
                        Snackbar snack = Snackbar.Make(FindViewById(Android.Resource.Id.Content), GetString(Resource.String.FreezeCompleted), Snackbar.LengthLong);
                        snack.View.SetBackgroundColor(Color.LightGreen);
                        TextView tv = snack.View.FindViewById<TextView>(Android.Support.Design.Resource.Id.snackbar_text);
                        tv.SetTextColor(Color.Black);
                        snack.Show();
                    }
                };
            // Freezes by job id rather than sending the job detail.
            ShortlistPerformerViewModel.FreezeJobCommand.Execute(JobId);
            Button freezebtn = FindViewById<Button>(Resource.Id.btnFreeze);
            if (freezebtn != null)
            {
                // Hidden as soon as the freeze is started, before its completion is reported.
                freezebtn.Visibility = ViewStates.Invisible;
            }
            // IsShown is false for a view that is invisible or has a hidden ancestor, so the
            // holder collapses when neither button is visible, as after a load with no provider
            // applicants.
            if (!BtnApprove.IsShown && !BtnReject.IsShown)
            {
                linearButtonHolder.Visibility = ViewStates.Gone;
            }
        }
    }
}
