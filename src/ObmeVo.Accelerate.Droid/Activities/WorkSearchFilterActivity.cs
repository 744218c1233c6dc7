/*
 * Builds a filter screen from the filter groups handed over through navigation. For each group
 * that has values, it adds a bold heading and a ListView backed by a WorkSearchFilterAdaptor. It
 * keeps the generated list ids so Clear can find every list again. IsDirty is reset on create, set
 * on any adaptor change or on Clear, and Apply just navigates back.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using ObmeVo.Accelerate.Droid.Extensions;
using System.Collections.ObjectModel;
using ObmeVo.Accelerate.Contracts.Entities;
using GalaSoft.MvvmLight.Views;
using CommonServiceLocator;
using JimBobBennett.MvvmLight.AppCompat;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace ObmeVo.Accelerate.Droid.Activities
{
	[Activity (Label = "@string/filter_name",
		ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, 
		ConfigurationChanges=Android.Content.PM.ConfigChanges.Orientation|
		Android.Content.PM.ConfigChanges.ScreenSize)]
	public class WorkSearchFilterActivity : BaseActivity
	{
		/// <summary>
		/// Generated ids of the filter ListViews in display order, one per group that has values;
		/// assigned in the same branch that wires the buttons.
		/// </summary>
		List<int> _listviewId;

		protected override int LayoutResource
		{
			get
			{
				return Resource.Layout.activity_filter;
			}
		}
		public WorkSearchFilterViewModel WorkSearchFilterViewModel
		{
			get
			{
				return App.Locator.WorkSearchFilterViewModel;
			}
		}

		public AppCompatNavigationService NavigationService
		{
			get
			{
				// Cast to the AppCompat service because GetAndRemoveParameter exists only there.
				return (AppCompatNavigationService)ServiceLocator.Current.GetInstance<INavigationService>();
			}
		}

		protected override void SetPlatformParametersOnViewModel ()
		{
			WorkSearchFilterViewModel.PlatformParameters = new PlatformParameters (this);
		}


		#region Menu handling
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			int id = item.ItemId;
			if (id == Android.Resource.Id.Home) {
				WorkSearchFilterViewModel.GoBack ();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}
		#endregion

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// The parameter is removed as it is read, so the handover from the search screen
			// happens once.
			var data = NavigationService.GetAndRemoveParameter (Intent);
			// Reset before building the lists so that only later user changes count as edits.
			WorkSearchFilterViewModel.IsDirty = false;
			WorkSearchFilterViewModel.Filters = (ObservableCollection<SearchFilter>)data;

			if (WorkSearchFilterViewModel.Filters != null && WorkSearchFilterViewModel.Filters.Count > 0) {

				LinearLayout linearLayout = FindViewById<LinearLayout> (Resource.Id.filters);
				var layoutParms = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
				_listviewId = new List<int> ();

				foreach (var filter in WorkSearchFilterViewModel.Filters) {

					// Groups with no values get neither a heading nor a list.
					if (filter.FilterValues != null && filter.FilterValues.Count > 0) {
						//Heading
						var header = new TextView (this);
						header.Text = filter.TypeName;
						header.Gravity = GravityFlags.Left;
						header.SetPadding (10, 15, 10, 15);
						header.SetTypeface (null, TypefaceStyle.Bold);
						header.SetTextColor (Color.Black);
						header.TextSize = 16;
						linearLayout.AddView (header);

						//Filters
						var id = View.GenerateViewId ();
						var listView = new ListView (this);
						var filterAdaptor = new WorkSearchFilterAdaptor (this, filter.FilterValues.ToList<FilterAttribute> ());
						// Any change reported by the adaptor marks the filters as edited.
						filterAdaptor.OnFilterChangedEvent += OnFilterChanged;
						listView.Adapter = filterAdaptor;
						listView.Id = id;
						_listviewId.Add (id);
						linearLayout.AddView (listView);
					}
				}

				//assign onclick events for buttons
				FindViewById<Button> (Resource.Id.clear).Click += ButtonClear_Click;
				FindViewById<Button> (Resource.Id.apply).Click += ButtonApply_Click;
			}
		}

		void OnFilterChanged ()
		{
			WorkSearchFilterViewModel.IsDirty = true;
		}

		void ButtonClear_Click (object sender, System.EventArgs e)
		{
			// Deselects every item in every list, then has each adaptor refresh its rows.
			foreach (var listid in _listviewId) {

				ListView listView = FindViewById<ListView> (listid);
				WorkSearchFilterAdaptor adapter = (WorkSearchFilterAdaptor)listView.Adapter;

				for (int i = 0; i < adapter.Count; i++) {
					var item = listView.Adapter.GetItem (i).ToNetObject<FilterAttribute> ();
					item.IsSelected = false;
				}
				adapter.NotifyDataSetChanged ();
			}
			WorkSearchFilterViewModel.IsDirty = true;

		}

		/// <summary>
		/// Apply only navigates back; the selections and IsDirty already hold the user's edits for
		/// the view model.
		/// </summary>
		void ButtonApply_Click (object sender, System.EventArgs e)
		{
			WorkSearchFilterViewModel.GoBack ();
		}
	}
}
