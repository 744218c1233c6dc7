/*
 * Shows work search results in two tabs, best fit and all results, paged by a ViewPager over the
 * shared WorkSearchViewModel from App.Locator. OnCreate clears earlier results and links the tabs
 * to the pager. After BaseActivity's resume check succeeds, the activity listens to both load
 * commands, and OnPause stops listening; each time a load finishes, the matching tab title gets
 * its total count. Picking a page sets the list type on the common criteria. Search text typed
 * into the toolbar is stored there and reloads every fragment, while the filter item opens the
 * filter screen with the selected tab's filters.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using ObmeVo.Accelerate.Core.ViewModel;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Droid.Fragments;
using ObmeVo.Accelerate.Droid.Adaptors;
using ObmeVo.Accelerate.Droid.Platform;

namespace ObmeVo.Accelerate.Droid.Activities
{
	[Activity (Label = "@string/activity_title_allworks",
		ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, 
		ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation|
		Android.Content.PM.ConfigChanges.ScreenSize, LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
		Exported=false)]
	[IntentFilter (new[] { Android.Content.Intent.ActionSearch })]
	[MetaData ("android.app.searchable", Resource = "@xml/allworksearchable")]
	public class WorkSearchActivity : BaseActivity
	{
		// Cached lookup of the tab strip, filled on first read of TabLayout.
		TabLayout _tabLayout;

		// Only valid after base.OnCreate has set the content view; before that FindViewById finds
		// nothing to return.
		TabLayout TabLayout
		{ 
			get
			{
				if (_tabLayout == null)
					_tabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
				return _tabLayout;
			}
		}

		public WorkSearchViewModel WorkSearchViewModel
		{
			get
			{
				return App.Locator.WorkSearchViewModel;
			}
		}

		protected override int LayoutResource
		{
			get
			{
				return Resource.Layout.activity_accelerate_home;
			}
		}

		// BaseActivity.OnCreate calls this before setting the layout, so the view model has its
		// parameters before any view exists.
		protected override void SetPlatformParametersOnViewModel ()
		{
			WorkSearchViewModel.PlatformParameters = new PlatformParameters (this);
		}

		#region life cycle

		protected override void OnCreate(Bundle savedInstanceState)
		{
			// The base call inflates the layout, so the FindViewById calls below depend on it
			// running first.
			base.OnCreate (savedInstanceState);

			//Clear results first otherwise, previous search results will show.
			WorkSearchViewModel.ResetResults();

			var viewPager = FindViewById<Android.Support.V4.View.ViewPager>(Resource.Id.container);
			viewPager.PageSelected += OnViewPagerPageSelected;

			viewPager.Adapter = new WorkListTabsAdaptor(this, SupportFragmentManager);
			// SetupWithViewPager makes one tab per adapter page, and the count handlers address
			// these tabs by index 0 and 1.
			FindViewById<TabLayout>(Resource.Id.tabs).SetupWithViewPager(viewPager);
				
		}

		// BaseActivity calls this only when the device is online or the user chose retry.
		// Otherwise no handlers are added, and the removals in OnPause then do nothing.
		protected override void OnAccelerateResumeSuccess ()
		{
			WorkSearchViewModel.LoadAllWorkSearchResultsCommand.CanExecuteChanged += OnAllWorksCanExecuteChanged;
			WorkSearchViewModel.LoadBestFitSearchResultsCommand.CanExecuteChanged += OnBestFitCanExecuteChanged;
			// Does nothing until the options menu exists, because _filteritem is still null then.
			OnFilterIconApplied ();
		}


		protected override void OnPause ()
		{
			base.OnPause ();
			WorkSearchViewModel.LoadAllWorkSearchResultsCommand.CanExecuteChanged -= OnAllWorksCanExecuteChanged;
			WorkSearchViewModel.LoadBestFitSearchResultsCommand.CanExecuteChanged -= OnBestFitCanExecuteChanged;
		}

		#endregion

		#region Private methods
		// A command that can run again is taken to mean its load has finished. For example, title
		// T with a total of 12 becomes "T (12)" on tab 0.
		void OnBestFitCanExecuteChanged (object sender, EventArgs e)
		{
			if (WorkSearchViewModel.LoadBestFitSearchResultsCommand.CanExecute (null)) {
				var tabTitle = this.Resources.GetText (Resource.String.best_fit);
				var totalCount = WorkSearchViewModel.BestFitTotalCount;
				TabLayout.GetTabAt (0).SetText (string.Format ("{0} ({1})", tabTitle, totalCount));
			}
		}

		void OnAllWorksCanExecuteChanged (object sender, EventArgs e)
		{
			if (WorkSearchViewModel.LoadAllWorkSearchResultsCommand.CanExecute (null)) { 
				var tabTitle = this.Resources.GetText (Resource.String.all_results);
				var totalCount = WorkSearchViewModel.AllWorkTotalCount;
				TabLayout.GetTabAt (1).SetText (String.Format ("{0} ({1})", tabTitle, totalCount));
			}
		}

		void OnViewPagerPageSelected (object sender, Android.Support.V4.View.ViewPager.PageSelectedEventArgs e)
		{
			// Page 0 is best fit and any other page is all works, matching the tab order set up
			// from the adapter.
			if (e.Position == 0)
				WorkSearchViewModel.CommonCriteria.WorkListType = "BestFit";
			else
				WorkSearchViewModel.CommonCriteria.WorkListType = "AllWorks";
			OnFilterIconApplied ();

		}

		#region Menu handling
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Android.Resource.Id.Home:
				WorkSearchViewModel.GoBack ();
				return true;
			case Resource.Id.action_search_openfilter:
				// Passes on the filters of whichever tab is selected, so each tab keeps its own
				// filter set.
				WorkSearchViewModel.NavigateToFilter (GetSelectedSearchCriteria ().SearchFilters);
				return true;
			default:
				return base.OnOptionsItemSelected (item);
			}
		}

		SearchCriteriaRequest GetSelectedSearchCriteria ()
		{
			// Position 0 gives best fit; any other value, including -1 when no tab is selected,
			// falls through to all works.
			if (FindViewById<TabLayout> (Resource.Id.tabs).SelectedTabPosition == 0)
				return WorkSearchViewModel.BestFitSearchCriteria;

			return WorkSearchViewModel.AllWorksSearchCriteria;
		}

		// Set in OnCreateOptionsMenu and null until then.
		IMenuItem _filteritem;

		// Shows the filled icon while any filter is selected and the outline icon otherwise.
		void OnFilterIconApplied ()
		{
			if (_filteritem != null)
			{
				
				if (WorkSearchViewModel.IsFilterSelected ())
					_filteritem.SetIcon(Resource.Drawable.filter_white_24px);

				else
					_filteritem.SetIcon(Resource.Drawable.filter_white_24px_outline);
			}
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			base.OnCreateOptionsMenu (menu);
			Toolbar.InflateMenu (Resource.Menu.worksearchmenu);

			//Get the filter item
			_filteritem = menu.FindItem (Resource.Id.action_search_openfilter);
				
			var searchItem = menu.FindItem (Resource.Id.action_search);
			SearchView searchView= null;
			if (searchItem != null)
				searchView = (SearchView)searchItem.ActionView;
			if (searchView != null) {
				var searchManager = (SearchManager)GetSystemService (Android.Content.Context.SearchService);
				// ComponentName is this activity, so the searchable info comes from its own
				// allworksearchable metadata.
				SearchableInfo info = searchManager.GetSearchableInfo (ComponentName);
				searchView.SetSearchableInfo (info);
				searchView.SuggestionClick += OnSuggestionClick;
				searchView.QueryTextSubmit += OnQueryTextSubmit;
			}

			base.OnCreateOptionsMenu (menu);
			return true;
		}
		#endregion

		// The query goes into the common criteria shared by both tabs, so both fragments reload
		// with the same text.
		void OnQueryTextSubmit (object sender, SearchView.QueryTextSubmitEventArgs e)
		{
			WorkSearchViewModel.CommonCriteria.SearchText = e.Query;
			PerformSearchOnAllFragments ();

			var searchView = FindViewById<SearchView>(Resource.Id.action_search);
			searchView.ClearFocus();

			// Marking the event handled tells the SearchView that the listener dealt with the
			// submit, so it does not start its own search intent.
			e.Handled = true;
		}

		void PerformSearchOnAllFragments ()
		{
			// Every fragment held by the manager is cast to WorkListFragment and reloaded.
			var fragments = this.SupportFragmentManager.Fragments;
			foreach (var fragment in fragments)
				((WorkListFragment)fragment).LoadFragmentData ();
		}

		void OnSuggestionClick (object sender, SearchView.SuggestionClickEventArgs e)
		{
			var searchView = FindViewById<SearchView> (Resource.Id.action_search);
			searchView.SuggestionsAdapter.GetItem (e.Position);
			var suggestion = GetSuggestion (searchView, e.Position);
			// Passing false fills in the query text without submitting it; the user still has to
			// confirm.
			searchView.SetQuery (suggestion, false);
			e.Handled = true;
		}

		string GetSuggestion(SearchView searchView, int position)
		{
			// Each suggestion row is a cursor, and the text is read from its suggest_intent_data
			// column.
			var cursorWrapper = (Android.Database.CursorWrapper)searchView.SuggestionsAdapter.GetItem(position);
			return cursorWrapper.GetString(cursorWrapper.GetColumnIndex("suggest_intent_data"));
		}

		#endregion
	}
}
