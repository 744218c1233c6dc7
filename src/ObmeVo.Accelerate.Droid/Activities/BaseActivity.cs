using System;
using System.Windows.Input;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Droid.Platform;
using JimBobBennett.MvvmLight.AppCompat;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using HockeyApp;

namespace ObmeVo.Accelerate.Droid.Activities
{
	public abstract class BaseActivity : AppCompatActivityBase
	{
		protected abstract int LayoutResource { get; }
		protected abstract void SetPlatformParametersOnViewModel ();

		public Android.Support.V7.Widget.Toolbar Toolbar { get; set; }

		#region activity life cycle

		protected override async void OnResume ()
		{
			base.OnResume ();
			#if !DEBUG
				HockeyApp.Tracking.StartUsage (this);	
			#endif
			if (!CrossConnectivity.Current.IsConnected) {
				var r = await Utilities.DisplayNetworkConnectivityDialog (this);
				if (r == DialogResult.Retry) {
					CrossConnectivity.Current.ConnectivityChanged += OnCurrentConnectivityChanged;
					OnAccelerateResumeSuccess ();
				}


			} else {
				CrossConnectivity.Current.ConnectivityChanged += OnCurrentConnectivityChanged;
				OnAccelerateResumeSuccess ();
			}
		}

		protected virtual void OnAccelerateResumeSuccess ()
		{
			
		}

		protected override void OnPause ()
		{

			base.OnPause ();
			CrossConnectivity.Current.ConnectivityChanged -= OnCurrentConnectivityChanged;

			#if !DEBUG
			HockeyApp.Tracking.StopUsage (this);
			#endif
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetPlatformParametersOnViewModel ();
			if (LayoutResource >= 0) {
				SetContentView (LayoutResource);
				Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				if (Toolbar != null) {
					SetSupportActionBar (Toolbar);
					SupportActionBar.SetDisplayHomeAsUpEnabled (true);
					SupportActionBar.SetHomeButtonEnabled (true);
				}
			}
		}

		protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			AuthenticationAgentContinuationHelper.SetAuthenticationAgentContinuationEventArgs (requestCode, resultCode, data);

		}

		#endregion

		async void OnCurrentConnectivityChanged (object sender, ConnectivityChangedEventArgs e)
		{
			if (!CrossConnectivity.Current.IsConnected)
				await Utilities.DisplayNetworkConnectivityDialog (this);
		}

		/// <summary>
		/// Cancels the progress dialog once the command can run again, which is when the run it
		/// shows has finished; the handler then removes itself, so handlers do not pile up on the
		/// shared view model.
		/// </summary>
		protected void CancelWhenDone (ProgressDialog progress, ICommand command)
		{
			EventHandler done = null;
			command.CanExecuteChanged += done = (s, e) => {
				if (command.CanExecute (null)) {
					command.CanExecuteChanged -= done;
					progress.Cancel ();
				}
			};
		}

		protected int ActionBarIcon
		{
			set
			{ 
				Toolbar.SetNavigationIcon (value);
			}
		}
	}
}
