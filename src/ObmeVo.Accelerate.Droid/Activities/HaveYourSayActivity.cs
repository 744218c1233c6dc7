/*
 * Collects a rating from one to four and a free-text comment, and hands them to the shared
 * HaveYourSayViewModel for saving. Tapping a rating image first restores all four images through
 * ResetImageView, then highlights the tapped one and stores its number in RatingID. Reset goes
 * back to rating 1 and clears the comment. The submit button copies the comment and RatingID into
 * the view model before it runs SaveFeedbackCommand. The view model reports back through
 * OnNotifyUser, which this activity answers with a snackbar or a progress dialog.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text.Style;
using Android.Text;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Core;
using ObmeVo.Accelerate.Core.ViewModel;
using JimBobBennett.MvvmLight.AppCompat;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Android.Support.Design.Widget;

namespace ObmeVo.Accelerate.Droid.Activities
{
    [Activity(Label = "@string/activity_title_haveyoursay", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class HaveYourSayActivity : BaseActivity
    {
        private Button btnSayIT;
        private Button btnReset;
        private ImageView imgAwesomeUnselected;
        private ImageView imgAverageUnselected;
        private ImageView imgGoodUnselected;
        private ImageView imgBadUnselected;
        private EditText editComments;
        private ProgressDialog progressDialog;
        /// <summary>
        /// Rating sent on submit, from 1 for the first image to 4 for the fourth. It starts at 1
        /// and Reset sets it back to 1, which matches the images ResetImageView draws.
        /// </summary>
        public int RatingID = 1;

        public HaveYourSayViewModel HaveYourSayViewModel
        {
            // Taken from App.Locator on each access; the activity keeps no reference of its own.
            get { return App.Locator.HaveYourSayViewModel; }
        }

        protected override void SetPlatformParametersOnViewModel()
        {
            HaveYourSayViewModel.PlatformParameters = new PlatformParameters(this);
        }

        protected override int LayoutResource
        {
            get { return Resource.Layout.HaveYourSay; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The view model comes from the shared locator and outlives this activity, so OnDestroy
            // removes the handler again.
            HaveYourSayViewModel.OnNotifyUser += HaveYourSayViewModel_OnNotifyUser;

            // Every button and rating image is looked up once here and kept in a field, and the
            // click handlers use those fields directly.
            btnSayIT = FindViewById<Button>(Resource.Id.btnSubmit);
            btnSayIT.Click += BtnSayIT_Click;
            btnReset = FindViewById<Button>(Resource.Id.btnReset);
            btnReset.Click += BtnReset_Click;

            imgAwesomeUnselected = FindViewById<ImageView>(Resource.Id.ivAwesome1);
            imgAwesomeUnselected.Click += ImgAwesomeUnselected_Click;
            imgGoodUnselected = FindViewById<ImageView>(Resource.Id.ivGood1);
            imgGoodUnselected.Click += ImgGoodUnselected_Click;
            imgAverageUnselected = FindViewById<ImageView>(Resource.Id.ivAverage1);
            imgAverageUnselected.Click += ImgAverageUnselected_Click;
            imgBadUnselected = FindViewById<ImageView>(Resource.Id.ivBad1);
            imgBadUnselected.Click += ImgBadUnselected_Click;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            HaveYourSayViewModel.OnNotifyUser -= HaveYourSayViewModel_OnNotifyUser;
        }

        /// <summary>
        /// Answers the view model's requests to notify the user, with mode choosing the UI. Every
        /// handled mode returns SUCCESS at once, without waiting for the user. An unknown mode
        /// throws.
        /// </summary>
        private async Task<DialogResult> HaveYourSayViewModel_OnNotifyUser(string message, string title, DialogMode mode)
        {
            switch (mode)
            {
                case DialogMode.SNACKBAR:
                    SpannableStringBuilder stringBuilder = new SpannableStringBuilder();
                    stringBuilder.Append(message);
                    stringBuilder.SetSpan(new ImageSpan(AppCompatActivityBase.CurrentActivity, Resource.Drawable.smile), stringBuilder.Length() - 1, stringBuilder.Length(), 0);

                    // Shows a long snackbar with black text on light green, anchored to the
                    // window's content view and carrying the plain message.
                    Android.Support.Design.Widget.Snackbar snackbar =  Android.Support.Design.Widget.Snackbar.Make(FindViewById<View>(Android.Resource.Id.Content), message, Snackbar.LengthLong);
                    snackbar.View.SetBackgroundColor(Android.Graphics.Color.LightGreen);
                    snackbar.View.FindViewById<TextView>(Resource.Id.snackbar_text).SetTextColor(Android.Graphics.Color.Black);
                    snackbar.Show();
                    break;

                case DialogMode.PROGRESS:
                    // The dialog is kept in progressDialog so that a later HIDE_PROGRESS can
                    // dismiss it. A second PROGRESS overwrites the reference.
                    progressDialog = ProgressDialog.Show(this, title, message, true);
                    break;
                case DialogMode.HIDE_PROGRESS:
                    // Because of the null-conditional, HIDE_PROGRESS with no dialog showing does
                    // nothing. Clearing the field afterwards stops a second dismiss.
                    progressDialog?.Dismiss();
                    progressDialog = null;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }

            return DialogResult.SUCCESS;
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            RatingID = 1;
            ResetImageView();
        }

        /// <summary>
        /// Puts all four images back to their default drawables and empties the comment box. Every
        /// rating tap calls this first, so choosing a rating also erases any comment already typed.
        /// </summary>
        private void ResetImageView()
        {
            imgAwesomeUnselected.SetImageResource(Resource.Drawable.ratingscore1a);
            imgAverageUnselected.SetImageResource(Resource.Drawable.ratingscore3);
            imgGoodUnselected.SetImageResource(Resource.Drawable.ratingscore2a);
            imgBadUnselected.SetImageResource(Resource.Drawable.ratingscore4);
            editComments = FindViewById<EditText>(Resource.Id.editComment);
            editComments.Text = string.Empty;
        }

        private void ImgBadUnselected_Click(object sender, EventArgs e)
        {
            this.ResetImageView();
            // Besides marking the tapped image, this switches the first image to ratingscore1 so
            // that it no longer shows the drawable used for rating 1.
            imgAwesomeUnselected.SetImageResource(Resource.Drawable.ratingscore1);
            imgBadUnselected.SetImageResource(Resource.Drawable.ratingscore4a);
            RatingID = 4;
        }

        private void ImgAverageUnselected_Click(object sender, EventArgs e)
        {
            this.ResetImageView();
            imgAwesomeUnselected.SetImageResource(Resource.Drawable.ratingscore1);
            imgAverageUnselected.SetImageResource(Resource.Drawable.ratingscore3a);
            RatingID = 3;
        }

        private void ImgGoodUnselected_Click(object sender, EventArgs e)
        {
            this.ResetImageView();
            imgAwesomeUnselected.SetImageResource(Resource.Drawable.ratingscore1);
            imgGoodUnselected.SetImageResource(Resource.Drawable.ratingscore2);
            RatingID = 2;
        }

        private void ImgAwesomeUnselected_Click(object sender, EventArgs e)
        {
            this.ResetImageView();
            imgAwesomeUnselected.SetImageResource(Resource.Drawable.ratingscore1a);
            RatingID = 1;
        }

        private void BtnSayIT_Click(object sender, EventArgs e)
        {
            // Reads the box afresh and sets both view-model inputs before it runs the command,
            // which takes no parameter. It then empties the box. RatingID keeps its value for a
            // later submission.
            editComments = FindViewById<EditText>(Resource.Id.editComment);
            var comments = editComments.Text;

            HaveYourSayViewModel.FeedbackData = comments;
            HaveYourSayViewModel.RatingID = RatingID;
            HaveYourSayViewModel.SaveFeedbackCommand.Execute(null);

            editComments.Text = string.Empty;
            editComments.ClearFocus();
        }

        /// <summary>
        /// The toolbar's Home (up) item goes back through the view model and is reported as
        /// handled. Any other item goes to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // handle the selection in the view model
                    HaveYourSayViewModel.GoBack();

                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
