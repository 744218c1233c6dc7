/*
 * Lists the works created by the user inside a WorkListFragment and adds search and a filter
 * button to the toolbar. Search relies on the Android search framework: the intent filter and
 * searchable metadata let the SearchView read its configuration, and a submitted query is written
 * into the view model's CommonCriteria before the fragment reloads. The filter item opens the
 * filter screen with the current filters. On each resume its icon is switched to show whether a
 * filter is set, which works only once the options menu has been created.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Ioc;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using ObmeVo.Accelerate.Droid.Fragments;
using Java.Net;
using JimBobBennett.MvvmLight.AppCompat;
using CommonServiceLocator;
using System;
using static Android.Support.V7.Widget.SearchView;
using SearchView = Android.Support.V7.Widget.SearchView;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace ObmeVo.Accelerate.Droid.Activities
{
    /// <summary>
    /// The ActionSearch intent filter and the android.app.searchable metadata let
    /// GetSearchableInfo(ComponentName) in OnCreateOptionsMenu find this activity's search
    /// configuration.
    /// </summary>
    [Activity(
        Label = "@string/activity_title_wrkcreatedbyme",
        Exported = false,
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    [IntentFilter(new[] { Android.Content.Intent.ActionSearch })]
    [MetaData("android.app.searchable", Resource = "@xml/allworkcreatedsearchable")]

    public class WorkCreatedByMeActivity : BaseActivity
    {
        public WorkSearchFilterViewModel WorkSearchFilterViewModel => App.Locator.WorkSearchFilterViewModel;

        public WorkCreatedByMeViewModel WorkCreatedByMeViewModel => App.Locator.WorkCreatedByMeViewModel;

        protected override void SetPlatformParametersOnViewModel()
        {
            WorkCreatedByMeViewModel.PlatformParameters = new Microsoft.IdentityModel.Clients.ActiveDirectory.PlatformParameters(this);
        }

        protected override int LayoutResource => Resource.Layout.fragment_container_activity_searchview;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var workListFragment = WorkListFragment.NewInstance("AllWorksCreatedByMe");
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.containerframeId, workListFragment).Commit();
        }

        protected override void OnAccelerateResumeSuccess()
        {
            // _filteritem stays null until OnCreateOptionsMenu runs, so a resume before the menu
            // exists skips the icon update.
            if (_filteritem != null)
            {
                if (WorkCreatedByMeViewModel.IsWorksPostedFilterSelected())
                {
                    _filteritem.SetIcon(Resource.Drawable.filter_set);
                }
                else
                {
                    _filteritem.SetIcon(Resource.Drawable.filter);
                }
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    WorkCreatedByMeViewModel.GoBack();
                    return true;

                case Resource.Id.menu_filter:
                    // Passes the current search filters so the filter screen opens with them;
                    // returning true marks the item as handled.
                    WorkCreatedByMeViewModel.NavigateToFilter(WorkCreatedByMeViewModel.AllWorksSearchCriteria.SearchFilters);
                    
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        IMenuItem _filteritem;
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            Toolbar.InflateMenu(Resource.Menu.menu_search);

            // Kept in a field so that OnAccelerateResumeSuccess can change its icon later.
            _filteritem = menu.FindItem(Resource.Id.menu_filter);

            var searchItem = menu.FindItem(Resource.Id.action_search);
            SearchView searchView = null;

            // Either lookup may return null when the menu lacks the item or the item has no action
            // view; both are guarded.
            if (searchItem != null)
            {
                searchView = (SearchView)searchItem.ActionView;
            }

            if (searchView != null)
            {
                // Connects the SearchView to the searchable configuration declared by this
                // activity's metadata, which drives its suggestions.
                var searchManager = (SearchManager)GetSystemService(Context.SearchService);
                var searchableInfo = searchManager.GetSearchableInfo(ComponentName);
                searchView.SetSearchableInfo(searchableInfo);

                // Suggestion clicks and query submits go to the handlers below instead of the
                // SearchView's default handling.
                searchView.SuggestionClick += OnSuggestionClick;
                searchView.QueryTextSubmit += OnQueryTextSubmit;
            }

            return true;
        }

        void OnSuggestionClick(object sender, SearchView.SuggestionClickEventArgs e)
        {
            var searchView = FindViewById<SearchView>(Resource.Id.action_search);

            var item = searchView.SuggestionsAdapter.GetItem(e.Position);

            // Copies the suggestion's text into the search box; false means the query is set
            // without being submitted.
            var suggestion = GetSuggestion(searchView, e.Position);
            searchView.SetQuery(suggestion, false);
            // Handled = true stops the SearchView's default action for a suggestion click.
            e.Handled = true;
        }

        private string GetSuggestion(SearchView searchView, int position)
        {
            var cursorWrapper = (Android.Database.CursorWrapper)searchView.SuggestionsAdapter.GetItem(position);
            // Reads the suggest_intent_data column of the cursor row at the clicked position,
            // which is the value placed into the box.
            return cursorWrapper.GetString(cursorWrapper.GetColumnIndex("suggest_intent_data"));

        }

        void OnQueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            // The fragment reads the search text from the view model when reloading; Fragments[0]
            // is expected to be the WorkListFragment added in OnCreate.
            this.WorkCreatedByMeViewModel.CommonCriteria.SearchText = e.Query;
            ((WorkListFragment)this.SupportFragmentManager.Fragments[0]).LoadFragmentData();
            // Handled = true stops the default submit, so no search intent is started and the list
            // reloads in place.
            e.Handled = true;

        }
    }
}
