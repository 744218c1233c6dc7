/*
 * Hosts the list of works the user has applied for: OnCreate puts a WorkListFragment created with
 * the "AllWorksApplied" key into the container frame. The toolbar's Home button goes back through
 * WorkAppliedViewModel, which also receives the ADAL platform parameters built from this activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using ObmeVo.Accelerate.Droid.Fragments;
using System;
using static Android.Support.V7.Widget.SearchView;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ObmeVo.Accelerate.Droid.Activities
{
    /// <summary>
    /// SingleTop makes a launch aimed at an instance already on top of the stack reuse that
    /// instance instead of creating a new one.
    /// </summary>
    [Activity(
        Label = "@string/activity_title_workapplied",
        Exported = false,
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class WorkAppliedActivity : BaseActivity
    {
        public WorkAppliedViewModel WorkAppliedViewModel => App.Locator.WorkAppliedViewModel;

        protected override void SetPlatformParametersOnViewModel()
        {
            WorkAppliedViewModel.PlatformParameters = new Microsoft.IdentityModel.Clients.ActiveDirectory.PlatformParameters(this);
        }

        protected override int LayoutResource => Resource.Layout.fragment_container_activity;

        protected override void OnPause()
        {
            base.OnPause();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    WorkAppliedViewModel.GoBack();
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var workListFragment = WorkListFragment.NewInstance("AllWorksApplied");
            // Replace puts the fragment into containerframeId; because it runs in every OnCreate,
            // a recreated activity gets a new fragment rather than a second one on top.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.containerframeId, workListFragment).Commit();
        }
    }
}
