/*
 * Shows the how-it-works guide as a single image that switches between HomeOne and HomeTwo on
 * every tap. The up button goes back through the shared HowItWorksViewModel.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Core;
using ObmeVo.Accelerate.Core.ViewModel;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace ObmeVo.Accelerate.Droid.Activities
{
    [Activity(Label = "How it works", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class HowItWorksActivity : BaseActivity
    {
        private ImageView IMGHowItWorks;
        /// <summary>
        /// Records which of the two drawables is showing. It starts true, so the first tap shows
        /// HomeTwo, the second HomeOne, and so on.
        /// </summary>
        private bool _isFirstImageShown = true;


        public HowItWorksViewModel HowItWorksViewModel
        {
            get { return App.Locator.HowItWorksViewModel; }
        }

        protected override void SetPlatformParametersOnViewModel()
        {
            HowItWorksViewModel.PlatformParameters = new PlatformParameters(this);
        }

        protected override int LayoutResource
        {
            get { return Resource.Layout.HowItWorks; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            IMGHowItWorks = FindViewById<ImageView>(Resource.Id.IMGHowItWorks);
            IMGHowItWorks.Click += IMGHowItWorks_Click;
        }

        /// <summary>
        /// Each tap sets the other drawable and flips the flag, so two taps bring back the image
        /// shown before them.
        /// </summary>
        private void IMGHowItWorks_Click(object sender, EventArgs e)
        {
            if (_isFirstImageShown)
            {
                IMGHowItWorks.SetImageResource(Resource.Drawable.HomeTwo);
                _isFirstImageShown = false;
            }
            else
            {
                IMGHowItWorks.SetImageResource(Resource.Drawable.HomeOne);
                _isFirstImageShown = true;
            }
        }

        /// <summary>
        /// Home (up) goes back through the view model and consumes the event. Other items fall
        /// through to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // handle the selection in the view model
                    HowItWorksViewModel.GoBack();

                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
