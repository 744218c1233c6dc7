using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using JimBobBennett.MvvmLight.AppCompat;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Refractored.Controls;
using System;

namespace ObmeVo.Accelerate.Droid.Activities
{
    [Activity(Label = "Copyrights", MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class CopyrightActivity : BaseActivity
    {
        protected override int LayoutResource
        {
            get
            {
                return Resource.Layout.copyrights;
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The text is read through the current activity's base context, not through this
            // activity's own resources.
            var copyRightData = AppCompatActivityBase.CurrentActivity.BaseContext.GetString(Resource.String.txtAboutData);
            var descTextView = FindViewById<TextView>(Resource.Id.descData);
            descTextView.Text = copyRightData;
        }

        public CopyrightsViewModel _CopyrightsViewModel { get { return App.Locator.CopyrightsViewModel; } }

        protected override void SetPlatformParametersOnViewModel()
        {
            _CopyrightsViewModel.PlatformParameters = new PlatformParameters(this);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The toolbar's up arrow is treated as Back; returning true marks the tap as
                // handled, so base handling is skipped.
                case Android.Resource.Id.Home:
                    _CopyrightsViewModel.GoBack();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
