/*
 * Runs the home screen. Drawer entries and the two buttons become navigation keys that are passed
 * to MainViewModel.Navigate. The screen also fills a dashboard of job counts, a drawer header with
 * the user's name, department, location and photo, and a notification badge in the toolbar.
 * OnAccelerateResumeSuccess subscribes to three commands' CanExecuteChanged and to the
 * market-place statistics event, then executes the commands; each handler fills its part of the
 * screen, and OnPause removes all four subscriptions. The profile photo is fetched by Picasso
 * through an OkHttp client whose PicassoInterceptor adds the token. The profile's JobCreation flag
 * decides whether the post-work button and two drawer items show.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Platform;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Android.Support.V7.App;
using Android.Views;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using Square.Picasso;
using Square.OkHttp;
using System.Globalization;
using Android.Graphics;
using ObmeVo.Accelerate.Contracts.Entities;
using System.Collections.ObjectModel;
using System;
using Android.Support.V4.View;
using ObmeVo.Accelerate.Core;
using Plugin.Connectivity;
using Refractored.Controls;

namespace ObmeVo.Accelerate.Droid.Activities
{
    [Activity(Label = "@string/app_name", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : BaseActivity
    {
        private DrawerLayout drawerLayout;
        private Button btnAllWorks;
        private Button btnPostWork;
        /// <summary>
        /// Holds the last notification list loaded. Both the badge count and the badge tap read it,
        /// and it stays null until the first load finishes.
        /// </summary>
        ObservableCollection<UserNotificationLite> _userNotificationLite;
        /// <summary>
        /// The badge text inside the toolbar's action view. It is assigned in OnCreateOptionsMenu,
        /// so the notification handler relies on the menu having been created first.
        /// </summary>
        private TextView  textviewnotification;

        private NavigationView _navigationView;
        public NavigationView NavigationView
        {
            // Looked up on first use and cached, so later reads return the same view.
            get { return _navigationView ?? (_navigationView = FindViewById<NavigationView>(Resource.Id.nav_view)); }
        }

        private View currentView;
        public View CurrentView
        {
            get { return currentView ?? (currentView = FindViewById<View>(Android.Resource.Id.Content)); }
        }

        protected override int LayoutResource
        {
            get { return Resource.Layout.Main; }
        }

        protected override void SetPlatformParametersOnViewModel()
        {
            // Both view models get PlatformParameters for this activity, because this screen runs
            // commands on both of them.
            MainViewModel.PlatformParameters = new PlatformParameters(this);
            MarketPlaceViewModel.PlatformParameters = new PlatformParameters(this);
        }

        public MainViewModel MainViewModel
        {
            get { return App.Locator.MainViewModel; }
        }
        public MarketPlaceViewModel MarketPlaceViewModel
        {
            get { return App.Locator.MarketPlaceViewModel; }
        }
        public UserNotificationViewModel UserNotificationViewModel
        {
            get { return App.Locator.UserNotificationViewModel; }
        }
       
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Utilities.RegisterHockeyAppWithActivity(this, this);

            drawerLayout = FindViewById<DrawerLayout>(Resource.Id.main_drawer_layout);
            // Replaces the up indicator with the hamburger icon. OnOptionsItemSelected opens the
            // drawer when that icon is tapped.
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.hamburger);

            btnAllWorks = FindViewById<Button>(Resource.Id.btnAllWorks);
            btnAllWorks.Click += btnAllWorks_Click;
            btnPostWork = FindViewById<Button>(Resource.Id.btnPostWork);
            btnPostWork.Click += btnPostWork_Click;
            // Hidden until BindContent sees a profile allowed to create jobs. Invisible, unlike
            // Gone, keeps the button's layout space.
            btnPostWork.Visibility = ViewStates.Invisible;
            // Checks the chosen drawer entry, turns it into a navigation key and closes the
            // drawer. The mapping comes from this switch, not from the id names: howItWorks_Menu
            // leads to WorkApplied, apppinstructions_Menu to HowItWorks and activityDashboard_Menu
            // to LegalInformation. Unknown ids only close the drawer.
            NavigationView.NavigationItemSelected += (sender, e) =>
            {
                e.MenuItem.SetChecked(true);
                switch (e.MenuItem.ItemId)
                {
                    case Resource.Id.home_Menu:
                        ListItemClicked(Constants.NavigationMenuIndexKeys.AllWork);
                        break;

                    case Resource.Id.defaultSchedule_Menu:
                        ListItemClicked(Constants.NavigationMenuIndexKeys.Skills);
                        break;

                    case Resource.Id.haveyoursay_Menu:
                        ListItemClicked(Constants.NavigationMenuIndexKeys.HaveYourSay);
                        break;

                    case Resource.Id.apppinstructions_Menu:
                        ListItemClicked(Constants.NavigationMenuIndexKeys.HowItWorks);
                        break;

                    case Resource.Id.workflow_Menu:
                        ListItemClicked(Constants.NavigationMenuIndexKeys.WorkCreatedByMe);
                        break;

                    case Resource.Id.marketPlace_Menu:
                        ListItemClicked(Constants.NavigationMenuIndexKeys.MarketPlace);
                        break;

                    case Resource.Id.activityDashboard_Menu:
                        ListItemClicked(Constants.NavigationMenuIndexKeys.LegalInformation);
                        break;

                    case Resource.Id.howItWorks_Menu:
                        ListItemClicked(Constants.NavigationMenuIndexKeys.WorkApplied);
                        break;
                        
                    default:
                        break;
                }
                drawerLayout.CloseDrawers();

            };

            // The Home key is passed on only on first creation, not when the activity is recreated
            // from saved state.
            if (savedInstanceState == null)
            {
                ListItemClicked(Constants.NavigationMenuIndexKeys.Home);
            }
        }

        /// <summary>
        /// Both buttons call the view model directly instead of going through ListItemClicked.
        /// </summary>
        void btnAllWorks_Click(object sender, System.EventArgs e)
        {
            MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.AllWork);
        }
        void btnPostWork_Click(object sender, System.EventArgs e)
        {
            MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.PostNewWork);
        }

        protected override void OnAccelerateResumeSuccess()
        {
            // The handlers are attached before the commands execute, so a CanExecuteChanged raised
            // during or after a run reaches them.
            MainViewModel.LoadUserProfileCommand.CanExecuteChanged += OnLoadProfileExecuteChanged;
            MainViewModel.LoadAuthenticationTokenCommand.CanExecuteChanged += OnLoadAuthenticationTokenExecuteChanged;
            MarketPlaceViewModel.OnMarketJobStatisticsCompletion += BindContent;

            // The profile command runs with false as its parameter, and
            // OnLoadProfileExecuteChanged checks CanExecute with the same false.
            MainViewModel.LoadUserProfileCommand.Execute(false);
            MainViewModel.LoadAuthenticationTokenCommand.Execute(null);
            MarketPlaceViewModel.LoadUserJobStatisticsCommand.Execute(null);

            UserNotificationViewModel.LoadUserNotificationResultsCommand.CanExecuteChanged += OnUserNotificationExecuteChanged;
            UserNotificationViewModel.LoadUserNotificationResultsCommand.Execute(null);
            
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Removes exactly the four subscriptions made in OnAccelerateResumeSuccess, so each
            // resume-and-pause cycle adds and then removes one handler of each kind.
            MainViewModel.LoadUserProfileCommand.CanExecuteChanged -= OnLoadProfileExecuteChanged;
            MainViewModel.LoadAuthenticationTokenCommand.CanExecuteChanged -= OnLoadAuthenticationTokenExecuteChanged;
            MarketPlaceViewModel.OnMarketJobStatisticsCompletion -= BindContent;
            UserNotificationViewModel.LoadUserNotificationResultsCommand.CanExecuteChanged -= OnUserNotificationExecuteChanged;


        }

        /// <summary>
        /// Fills the dashboard when the market-place statistics arrive; a null result leaves the
        /// screen unchanged. It also reads MainViewModel.UserProfile for the greeting and the
        /// JobCreation flag, so the profile and its EmpName are expected to be set by then.
        /// </summary>
        private void BindContent(JobStatistics jobStatistics)
        {
            if (jobStatistics != null)
            {
                FindViewById<TextView>(Resource.Id.text_NoOfWorksPosted).Text = jobStatistics.TotalWorksPosted.ToString();
                FindViewById<TextView>(Resource.Id.text_NoOfWorksInprogress).Text = jobStatistics.TotalWorksInProgress.ToString();
                FindViewById<TextView>(Resource.Id.text_NoOfWorksCompleted).Text = jobStatistics.TotalWorksCompleted.ToString();
                FindViewById<TextView>(Resource.Id.text_NoOfWorksPerWeek).Text = jobStatistics.AvgWorkAddedPerWeek.ToString();

                // The greeting uses the first space-separated word after trimming. For example, "
                // Alpha Beta " gives "Welcome, Alpha!".
                string[] nameParts = MainViewModel.UserProfile.EmpName.Trim().Split(' ');
                var marketPlaceMenuItem = NavigationView.Menu.FindItem(Resource.Id.marketPlace_Menu);
                var workCreatedByMeMenuItem = NavigationView.Menu.FindItem(Resource.Id.workflow_Menu);
                // When JobCreation is true, the work-created-by-me item, the market-place item and
                // the post-work button show; when it is false, they hide. A menu item is changed
                // only if the menu contains it. The button is set inside the market-place item's
                // branch, so it stays as it was when that item is missing.
                if(workCreatedByMeMenuItem != null)
                {
                    if (MainViewModel.UserProfile.JobCreation)
                    {
                        workCreatedByMeMenuItem.SetVisible(true);
                      
                    }
                    else
                    {
                        workCreatedByMeMenuItem.SetVisible(false);
                    }
                }

                if (marketPlaceMenuItem != null)
                {
                    if (MainViewModel.UserProfile.JobCreation)
                    {
                        btnPostWork.Visibility = ViewStates.Visible;
                        marketPlaceMenuItem.SetVisible(true);
                       
                    }
                    else
                    {
                        btnPostWork.Visibility = ViewStates.Invisible; 
                        marketPlaceMenuItem.SetVisible(false);
                    }
                }
                FindViewById<TextView>(Resource.Id.text_Welcome).Text = "Welcome, " + nameParts[0] + "!";
            }
        }

        /// <summary>
        /// Kept so that the next token load can shut the previous instance down before it builds a
        /// new one.
        /// </summary>
        private Picasso picasso;

        /// <summary>
        /// Loads the profile photo only when the token command can run and the device is online.
        /// Otherwise the header image is left as it is.
        /// </summary>
        private void OnLoadAuthenticationTokenExecuteChanged(object sender, System.EventArgs e)
        {
            if (MainViewModel.LoadAuthenticationTokenCommand.CanExecute(null))
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    CircleImageView imgCircle = NavigationView.GetHeaderView(0).FindViewById<CircleImageView>(Resource.Id.circleimage);
                    using (var client = new OkHttpClient())
                    {
                        // The interceptor captures the token current at this moment, which is why
                        // a new client and a new Picasso instance are built on each load.
                        PicassoInterceptor hook = new PicassoInterceptor(MainViewModel.AuthenticationToken);
                        client.Interceptors().Add(hook);

                        OkHttpDownloader downloader = new OkHttpDownloader(client);

                        // The instance built on the previous resume is shut down, so resumes do not
                        // leave one more behind each time.
                        picasso?.Shutdown();
                        picasso = new Picasso.Builder(this).Downloader(downloader).Build();
                        // Loads ProfilePictureUrl into the circular header image, and every
                        // request made for it carries the bearer header.
                        picasso.Load(MainViewModel.ProfilePictureUrl).Into(imgCircle);
                    }
                }
                
                
            }
        }

        /// <summary>
        /// Fills the drawer header from the loaded profile once the profile command can run: the
        /// first word of the trimmed name, the department as it is, and the location with only its
        /// first letter in upper case.
        /// </summary>
        private void OnLoadProfileExecuteChanged(object sender, System.EventArgs e)
        {
            if (MainViewModel.LoadUserProfileCommand.CanExecute(false))
            {
                var headerView = NavigationView.GetHeaderView(0);
                var userName = headerView.FindViewById<TextView>(Resource.Id.userName);

                string[] nameParts = MainViewModel.UserProfile.EmpName.Trim().Split(' ');

                userName.Text = nameParts[0];
                headerView.FindViewById<TextView>(Resource.Id.userDepartment).Text = MainViewModel.UserProfile.Department;

                //changing the Location field first letter to UpperCase
                TextView userLocation = headerView.FindViewById<TextView>(Resource.Id.userLocation);
                // An empty or missing location is shown empty; "LONDON" becomes "London".
                string LocationString = MainViewModel.UserProfile.Location?.ToLower() ?? string.Empty;
                userLocation.Text = LocationString.Length == 0 ? LocationString : char.ToUpper(LocationString[0]).ToString() + LocationString.Substring(1);
            }
        }

        /// <summary>
        /// Passes each of the nine listed keys unchanged to MainViewModel.Navigate. Any other value
        /// does nothing.
        /// </summary>
        private void ListItemClicked(int position)
        {
            switch (position)
            {
                case Constants.NavigationMenuIndexKeys.AllWork:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.AllWork);
                    break;
                case Constants.NavigationMenuIndexKeys.WorkCreatedByMe:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.WorkCreatedByMe);
                    break;
                case Constants.NavigationMenuIndexKeys.PostNewWork:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.PostNewWork);
                    break;
                case Constants.NavigationMenuIndexKeys.Skills:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.Skills);
                    break;
                case Constants.NavigationMenuIndexKeys.MarketPlace:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.MarketPlace);
                    break;
                case Constants.NavigationMenuIndexKeys.HaveYourSay:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.HaveYourSay);
                    break;
                case Constants.NavigationMenuIndexKeys.HowItWorks:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.HowItWorks);
                    break;
                case Constants.NavigationMenuIndexKeys.LegalInformation:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.LegalInformation);
                    break;
                case Constants.NavigationMenuIndexKeys.WorkApplied:
                    MainViewModel.Navigate(Constants.NavigationMenuIndexKeys.WorkApplied);
                    break;
                default:
                    break;
            }
        }

        private int oldPosition = -1;

        /// <summary>
        /// A tap on the badge opens the notification screen with the loaded list, but only when the
        /// list holds at least one notification. Before the first load, or with an empty list, the
        /// tap does nothing.
        /// </summary>
        void OnClickImageviewnotification(object sender, System.EventArgs e)
        {
            if (_userNotificationLite != null)
            {
                if (_userNotificationLite.Count > 0)
                {

                    MainViewModel.NavigateToNotification(_userNotificationLite);
                }

            }
        }


        /// <summary>
        /// Updates the badge when the notification command can run. With at least one notification
        /// the badge shows the count in black, so three notifications show "3". A null or empty
        /// list hides the badge.
        /// </summary>
        void OnUserNotificationExecuteChanged(object sender, System.EventArgs e)
        {
            if (UserNotificationViewModel.LoadUserNotificationResultsCommand.CanExecute(null))
            {
                _userNotificationLite = UserNotificationViewModel.UserNotificationLite;

                if (_userNotificationLite != null)
                {
                    if (_userNotificationLite.Count > 0)
                    {
                        textviewnotification.Visibility = ViewStates.Visible;
                        textviewnotification.SetTextColor(Color.Black);
                        textviewnotification.Text = Convert.ToString(_userNotificationLite.Count);
                    }
                    else
                    {
                        textviewnotification.Visibility = ViewStates.Invisible;
                    }
                 }
                 else
                 {
                     textviewnotification.Visibility = ViewStates.Invisible;
                 }
             

            }
        }




        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Home here is the hamburger icon set in OnCreate, so it opens the drawer from
                    // the start edge instead of going back.
                    drawerLayout.OpenDrawer((int)GravityFlags.Start);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Builds the toolbar menu and replaces the notification item's view with a custom layout
        /// that holds the bell image and the count badge. It then applies the same JobCreation rule
        /// as BindContent to the two drawer items.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            base.OnCreateOptionsMenu(menu);
            Toolbar.InflateMenu(Resource.Menu.basic_notification);


            var item = menu.FindItem(Resource.Id.action_showmenu);
            if (item != null)
            {
                MenuItemCompat.SetActionView(item, Resource.Layout.RelativeLayoutTitleBar);
                RelativeLayout notificationLayout = (RelativeLayout)MenuItemCompat.GetActionView(item);

                ImageView iv = (ImageView)notificationLayout.FindViewById(Resource.Id.imageviewnotification);
                // Removing the handler before adding it leaves at most one subscription of this
                // handler on the image.
                iv.Click -= OnClickImageviewnotification;
                iv.Click += OnClickImageviewnotification;


                textviewnotification = (TextView)notificationLayout.FindViewById(Resource.Id.textviewnotification);
                // The badge starts hidden, and OnUserNotificationExecuteChanged shows it when
                // there are notifications.
                textviewnotification.Visibility = ViewStates.Invisible;
            }

            var marketPlaceMenuItem = NavigationView.Menu.FindItem(Resource.Id.marketPlace_Menu);
            var workCreatedByMeMenuItem = NavigationView.Menu.FindItem(Resource.Id.workflow_Menu);
            if (marketPlaceMenuItem != null)
            {
                // Reads UserProfile directly, so the profile has to be set by the time the menu is
                // created.
                if (MainViewModel.UserProfile.JobCreation)
                {
                    marketPlaceMenuItem.SetVisible(true); 

                }
                else
                {
                    marketPlaceMenuItem.SetVisible(false);
                }
            }

            if (workCreatedByMeMenuItem != null)
            {
                if (MainViewModel.UserProfile.JobCreation)
                {
                    workCreatedByMeMenuItem.SetVisible(true);

                }
                else
                {
                    workCreatedByMeMenuItem.SetVisible(false);
                }
            }

            // Returning true lets the menu be shown.
            return true;
        }
    }

    /// <summary>
    /// OkHttp interceptor that adds an "Authorization: Bearer &lt;token&gt;" header to every
    /// request passing through the client it is registered on. The token is fixed when the
    /// interceptor is constructed.
    /// </summary>
    public class PicassoInterceptor : Java.Lang.Object, IInterceptor
    {
        string _authToken = string.Empty;

        public PicassoInterceptor(string authToken)
        {
            _authToken = authToken;
        }

        public Response Intercept(IInterceptorChain chain)
        {
            // Copies the request with the header added and continues the chain with the copy.
            // InvariantCulture keeps the header text independent of the device's locale.
            Request newRequest = chain.Request().NewBuilder().AddHeader("Authorization", string.Format(CultureInfo.InvariantCulture, "Bearer {0}", _authToken)).Build();
            return chain.Proceed(newRequest);
        }
    }
}
