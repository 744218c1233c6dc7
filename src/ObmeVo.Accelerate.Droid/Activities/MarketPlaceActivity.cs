/*
 * Shows the user's market-place job statistics. On each resume it runs
 * LoadUserJobStatisticsCommand on the shared MarketPlaceViewModel. When the command can run again,
 * the progress bar is removed and the content layouts appear. The numbers arrive through the view
 * model's OnMarketJobStatisticsCompletion event, which BindContent turns into four padded tiles.
 * The up button goes back through the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Platform;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using ObmeVo.Accelerate.Contracts.Entities;
using Android.Views;

namespace ObmeVo.Accelerate.Droid.Activities
{
    [Activity(Label = "Market Place",  ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = false)]
    public class MarketPlaceActivity : BaseActivity
    {
        private ProgressBar _progressBar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The handler is added on every resume and removed again in OnPause.
            MarketPlaceViewModel.LoadUserJobStatisticsCommand.CanExecuteChanged += LoadUserJobStatisticsCommand_CanExecuteChanged;
            MarketPlaceViewModel.LoadUserJobStatisticsCommand.Execute(null);
        }

        protected override void OnPause()
        {
            base.OnPause();
            MarketPlaceViewModel.LoadUserJobStatisticsCommand.CanExecuteChanged -= LoadUserJobStatisticsCommand_CanExecuteChanged;
        }

        /// <summary>
        /// Acts only when the command can run. Any other change leaves the progress bar showing and
        /// the content hidden.
        /// </summary>
        void LoadUserJobStatisticsCommand_CanExecuteChanged(object sender, System.EventArgs e)
        {
            if (MarketPlaceViewModel.LoadUserJobStatisticsCommand.CanExecute(null))
            {
                // Gone rather than Invisible, so the bar gives up its space to the content.
                ProgressBar.Visibility = ViewStates.Gone;
                var itemList = FindViewById<LinearLayout>(Resource.Id.contentLayout);
                var itemInnerList = FindViewById<LinearLayout>(Resource.Id.innerlayout);
                itemList.Visibility = ViewStates.Visible;
                itemInnerList.Visibility = ViewStates.Visible;
            }
        }

        protected override int LayoutResource
        {
            get { return Resource.Layout.MarketPlace; }
        }

        protected override void SetPlatformParametersOnViewModel()
        {
            MarketPlaceViewModel.PlatformParameters = new PlatformParameters(this);
            // This is subscribed each time platform parameters are set (in OnCreate) and removed in
            // OnDestroy.
            MarketPlaceViewModel.OnMarketJobStatisticsCompletion += BindContent;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MarketPlaceViewModel.OnMarketJobStatisticsCompletion -= BindContent;
        }

        ProgressBar ProgressBar
        {
            // Looked up on first use and cached in _progressBar.
            get { return _progressBar ?? (_progressBar = FindViewById<ProgressBar>(Resource.Id.progressBarMarketPlace)); }
        }

        /// <summary>
        /// Writes each statistic as its number followed by a label, with three line breaks before
        /// and after. For example, TotalWorksCompleted 5 becomes "\n\n\n5\nCompleted\n\n\n". A null
        /// result changes nothing.
        /// </summary>
        private void BindContent(JobStatistics jobStatistics)
        {
            if (jobStatistics != null)
            {
                FindViewById<TextView>(Resource.Id.TotalWorksCompleted).Text = "\n\n\n" + jobStatistics.TotalWorksCompleted.ToString() +"\nCompleted\n\n\n";
                FindViewById<TextView>(Resource.Id.TotalWorksOngoing).Text     = "\n\n\n" + jobStatistics.TotalWorksInProgress.ToString() + "\nIn progress\n\n\n";
                FindViewById<TextView>(Resource.Id.AvgWorkAddedPerWeek).Text = "\n\n\n" + jobStatistics.AvgWorkAddedPerWeek.ToString() + "\nAvg. Work Posted/Week\n\n\n";
                FindViewById<TextView>(Resource.Id.TotalWorksPosted).Text  = "\n\n\n" + jobStatistics.TotalWorksPosted.ToString() + "\nPosted So Far\n\n\n";
            }
        }
        public MarketPlaceViewModel MarketPlaceViewModel
        {
            get { return App.Locator.MarketPlaceViewModel; }
        }

        /// <summary>
        /// Home (up) goes back through the view model and consumes the event. Any other item goes
        /// to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // handle the selection in the view model
                    MarketPlaceViewModel.GoBack();

                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
