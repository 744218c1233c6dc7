/*
 * Shows the details of one work item and lets the user apply for it. OnCreate reads the job id
 * from the navigation parameter and hides the apply button and detail sections. Each resume runs
 * the job-details and user-profile commands; their CanExecuteChanged handlers reveal the contents
 * and show or hide the button based on the onsite flag. The details themselves arrive through
 * OnJobDetailsFetchCompletion, which fills the text views. Tapping the button asks for
 * confirmation, shows a progress dialog and runs the apply command, and OnApplyForJobComplete
 * reports the outcome and sets IsDirty.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Core.ViewModel;
using JimBobBennett.MvvmLight.AppCompat;
using CommonServiceLocator;
using ObmeVo.Accelerate.Droid.Controls;
using System;
using Android.Content.PM;
using Android.Net;
using System.Linq;
using Android.Support.Design.Widget;
using Android.Graphics;

namespace ObmeVo.Accelerate.Droid.Activities
{
    [Activity(Label = "Work Details", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false)]
    public class WorkDetailsActivity : BaseActivity
    {
        public AppCompatNavigationService NavigationService => (AppCompatNavigationService)ServiceLocator.Current.GetInstance<INavigationService>();
        private int _workAcceptanceMessageId;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Reset on each creation; only a successful apply sets it back to true.
            WorkDetailsViewModel.IsDirty = false;
            var param = NavigationService.GetAndRemoveParameter(Intent);
            // A null parameter becomes "0", so JobId is 0; a parameter of 42 becomes "42" and then
            // 42. Convert.ToInt32 throws on a string that is not numeric.
            JobId = Convert.ToInt32(param?.ToString() ?? "0");

            WorkDetailsFab = FindViewById<Fab>(Resource.Id.fab);
            ImageViewStatus = FindViewById<ImageView>(Resource.Id.toolbarPost);
            
            // Attached once per creation; each tap shows the confirmation dialog.
            WorkDetailsFab.Click += (sender, args) => 
            {
                ShowDialogInformationForJobacceptance();
            };
            // Everything stays hidden until the job-details command finishes and calls
            // HideShowContents(Visible).
            HideShowContents(ViewStates.Invisible);
        }

        /// <summary>
        /// Show Hide Contents when Work is applied or when it is not
        /// </summary>
        private void HideShowContents(ViewStates viewstate)
        {
            // Invisible only hides the button; any other state first sets the check drawable on
            // the button and then applies the same state to it and to the sections below.
            if(viewstate == ViewStates.Invisible)
            {
                WorkDetailsFab.Visibility = viewstate;
            }
            else
            {
                WorkDetailsFab.FabDrawable = this.Resources.GetDrawable(Resource.Drawable.check);
                WorkDetailsFab.Visibility = viewstate;
            }
            FindViewById<LinearLayout>(Resource.Id.project_onsite_outer).Visibility = viewstate;
            FindViewById<LinearLayout>(Resource.Id.bottom_bar_profile_outer).Visibility = viewstate;
            FindViewById<View>(Resource.Id.horizontalSeparator).Visibility = viewstate;
            FindViewById<View>(Resource.Id.view1).Visibility = viewstate;
        }

        private Fab WorkDetailsFab { get; set; }
        private ImageView ImageViewStatus { get; set; }

        /// <summary>
        /// Comes from fab button
        /// To show dailog and handles its response
        /// </summary>
        private async void ShowDialogInformationForJobacceptance()
        {
            //To set Area of acceptance as per the user country code (if he is offsite)
            if (!string.IsNullOrEmpty(WorkDetailsViewModel.UserProfile?.Location))
            {
                // Runs only when the profile has a non-empty Location. The country code is
                // trimmed, upper-cased and compared with "INDIA" ignoring case, so " india " picks
                // the India message and "UK" picks the UK message. The choice is kept across taps.
                _workAcceptanceMessageId = WorkDetailsViewModel.UserProfile.CountryCode.Trim().ToUpper().Equals("INDIA", StringComparison.OrdinalIgnoreCase) ? Resource.String.dialog_message_accept_work_india : Resource.String.dialog_message_accept_work_uk;
            }

            // A zero id means no message has been chosen yet, for example while the location is
            // empty, and the India message is used instead.
            var dialogResult = await SimpleIoc.Default.GetInstance<IDialogService<View>>().ShowDeclaration(FindViewById(Android.Resource.Id.Content), Resource.String.dialog_title_accept_project, _workAcceptanceMessageId == 0 ? Resource.String.dialog_message_accept_work_india : _workAcceptanceMessageId);

            //To show progress dialog after the call api to accept the acceptance
            if (dialogResult == DialogResult.Ok)
            {
                var progressDialog = new ProgressDialog(this);
                progressDialog.SetMessage("Applying...");
                progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                progressDialog.Indeterminate = true;
                progressDialog.Show();
                // The dialog and the apply command are handed to CancelWhenDone before the command
                // runs with JobId.
                CancelWhenDone(progressDialog, WorkDetailsViewModel.PostApplyJobCommand);
                WorkDetailsViewModel.PostApplyJobCommand.Execute(JobId);
            }
        }

        /// <summary>
        /// Toast message to show Success and ERROR messages
        /// </summary>
        /// <param name="msg"></param>
        private void ShowToastMessage(string msg)
        {
            // Anchored on the content root with a long duration, light green background and black
            // text.
            var snackBar = Snackbar.Make(FindViewById(Android.Resource.Id.Content), msg, Snackbar.LengthLong);
            snackBar.View.SetBackgroundColor(Color.LightGreen);
            snackBar.View.FindViewById<TextView>(Resource.Id.snackbar_text).SetTextColor(Color.Black);
            snackBar.Show();
        }

        public WorkDetailsViewModel WorkDetailsViewModel => App.Locator.WorkDetailsViewModel;

        public int JobId { get; set; }

        protected override void OnAccelerateResumeSuccess()
        {
            //Get Work activity details
            WorkDetailsViewModel.LoadUserJobDetailsCommand.CanExecuteChanged += LoadUserJobDetailsCommand_CanExecuteChanged;
            // The handler is attached before Execute so the change raised when loading ends is not
            // missed; JobId is the command parameter.
            WorkDetailsViewModel.LoadUserJobDetailsCommand.Execute(JobId);

            //Get User details to check whether the User is ONSITE or OFFSITE - for Fab icon (Apply Work)
            WorkDetailsViewModel.LoadUserProfileCommand.CanExecuteChanged += OnLoadProfileExecuteChanged;
            // Runs with false; the handler checks CanExecute with the same argument.
            WorkDetailsViewModel.LoadUserProfileCommand.Execute(false);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Undoes the subscriptions made on resume, so resumes and later visits do not add more.
            WorkDetailsViewModel.LoadUserJobDetailsCommand.CanExecuteChanged -= LoadUserJobDetailsCommand_CanExecuteChanged;
            WorkDetailsViewModel.LoadUserProfileCommand.CanExecuteChanged -= OnLoadProfileExecuteChanged;
        }

        private ProgressBar _progressBar;
        /// <summary>
        /// Found on first use and cached afterwards.
        /// </summary>
        private ProgressBar ProgressBar => _progressBar ?? (_progressBar = FindViewById<ProgressBar>(Resource.Id.progress));

        private void LoadUserJobDetailsCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            // CanExecute returning true is read as loading finished: the spinner is removed and
            // HideShowContents(Visible) shows the sections and sets the button icon.
            if (WorkDetailsViewModel.LoadUserJobDetailsCommand.CanExecute(null))
            {
                ProgressBar.Visibility = ViewStates.Gone;
                HideShowContents(ViewStates.Visible);
            }
        }

        protected override int LayoutResource => Resource.Layout.activity_worklist_details;

        protected override void SetPlatformParametersOnViewModel()
        {
            WorkDetailsViewModel.PlatformParameters = new Microsoft.IdentityModel.Clients.ActiveDirectory.PlatformParameters(this);
            // These events are subscribed on each platform setup (in OnCreate) and removed in
            // OnDestroy.
            WorkDetailsViewModel.OnJobDetailsFetchCompletion += WorkDetailsViewModel_OnJobDetailsFetchCompletion;
            WorkDetailsViewModel.OnApplyForJobComplete += WorkDetailsViewModel_OnApplyForJobComplete;
        }

        /// <summary>
        /// Apply Job result
        /// </summary>
        /// <param name="response"></param>
        private void WorkDetailsViewModel_OnApplyForJobComplete(OperationResponse response)
        {
            // Only the success code counts as success. Any other code, or no response, counts as
            // failure and re-shows the apply button.
            if(response != null && response.ResponseCode == (int)OperationStatusCode.Success)
            {
                WorkDetailsFab.Hide(true);
                // Only a successful apply marks the view model dirty; a failure clears the flag.
                WorkDetailsViewModel.IsDirty = true;
                ShowToastMessage("It's done! Work applied successfully.");
            }
            else
            {
                WorkDetailsFab.Hide(false);
                WorkDetailsViewModel.IsDirty = false;
                ShowToastMessage("Error. Work acceptance Failed.");
            }
        }

        /// <summary>
        /// Get Details of Job using Job ID
        /// </summary>
        /// <param name="jobDetails"></param>
        private void WorkDetailsViewModel_OnJobDetailsFetchCompletion(JobDetailLite jobDetails)
        {
            
            // Compared ignoring case to choose the status icon below.
            var inprogress = "inprogress";
            var skillNames = string.Empty;
            string[] delimiters = { "|" };
            // With null details or a null mapping no field is filled, but the applied check below
            // still runs.
            if (jobDetails?.JobDomainTechMapping != null)
            {
                foreach (var item in jobDetails.JobDomainTechMapping)
                {
                    // Splits on "|" and drops empty parts; a three-part name keeps its last two
                    // parts, so "A|B|C" becomes "B|C", while "A|B" stays as it is. The shortened
                    // name is written back to the entity. Names are joined with ", ", so "A|B|C"
                    // followed by "X" gives "B|C, X".
                    string[] nameParts = item.Name.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    if (nameParts.Length == 3)
                    {
                        item.Name = $"{nameParts[1]}|{nameParts[2]}";
                    }
                    skillNames += (string.IsNullOrEmpty(skillNames)) ? item.Name.Trim() : ", " + item.Name.Trim();
                }

                FindViewById<TextView>(Resource.Id.tvid).Text = jobDetails.JobId.ToString();
                // A status equal to "inprogress" in any case after trimming is shown as "In
                // Progress"; any other status is shown trimmed as it is.
                FindViewById<TextView>(Resource.Id.tvstatus).Text = jobDetails.JobStatus.Trim().ToLower() == "inprogress" ? "In Progress" : jobDetails.JobStatus.Trim();
                FindViewById<TextView>(Resource.Id.tvowner).Text = jobDetails.Owner.Trim();
                FindViewById<TextView>(Resource.Id.tvtitle).Text = jobDetails.JobTitle.Trim();
                FindViewById<TextView>(Resource.Id.tvdescription).Text = jobDetails.JobDescription.Trim();
                FindViewById<TextView>(Resource.Id.tvskills).Text = skillNames;
                FindViewById<TextView>(Resource.Id.tvplannedhours).Text = jobDetails.PlannedHours.ToString();
                FindViewById<TextView>(Resource.Id.tvjobcategoryname).Text = jobDetails.JobCategoryName.Trim();
                // A null or empty initiative name is shown as "NA".
                FindViewById<TextView>(Resource.Id.tvjobinitiativename).Text = string.IsNullOrEmpty(jobDetails.JobInitiativeName) ? "NA" : jobDetails.JobInitiativeName.Trim();
                // Yellow for a job in progress, green for any other status.
                ImageViewStatus.SetImageResource(jobDetails.JobStatus.Equals(inprogress, StringComparison.OrdinalIgnoreCase) ? Resource.Drawable.circle_yellow : Resource.Drawable.circle_green);

            }

            // Gone removes the button from the layout, so an applied work cannot be applied for
            // again from this screen.
            if(WorkDetailsViewModel.IsWorkApplied)//Work Applied - Hide Acceptance button
            {
                WorkDetailsFab.Visibility = ViewStates.Gone;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    WorkDetailsViewModel.GoBack();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// to check whether the user is offsite or not (for apply icon FAB)
        /// </summary>
        private void OnLoadProfileExecuteChanged(object sender, EventArgs e)
        {
            if (WorkDetailsViewModel.LoadUserProfileCommand.CanExecute(false))
            {
                // A missing profile counts as not onsite.
                if (WorkDetailsViewModel.UserProfile?.OnSite ??false)
                {
                    FindViewById<Fab>(Resource.Id.fab).Hide(true);
                }
                else
                {
                    FindViewById<Fab>(Resource.Id.fab).Hide(false);
                }
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            // Cleared on stop, so the flag does not carry over to the next details screen shown.
            WorkDetailsViewModel.IsWorkApplied = false;
        }

        protected override void OnDestroy()
        {
            // Pairs with the subscriptions made in SetPlatformParametersOnViewModel.
            base.OnDestroy();
            WorkDetailsViewModel.OnJobDetailsFetchCompletion -= WorkDetailsViewModel_OnJobDetailsFetchCompletion;
            WorkDetailsViewModel.OnApplyForJobComplete -= WorkDetailsViewModel_OnApplyForJobComplete;
        }
    }
}
