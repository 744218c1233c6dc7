/*
 * Shows one of four job lists in a RecyclerView, chosen by a type string ("BestFit", "AllWorks",
 * "AllWorksApplied", or anything else for work created by the user). NewInstance stores the type
 * in Arguments and OnCreate reads it back. OnActivityCreated resets every view model's criteria
 * and picks the load command for the type. Each successful resume subscribes to the command's
 * CanExecuteChanged and reloads, and OnPause unsubscribes. The command also drives the infinite
 * scroll listener, while its CanExecute state toggles the progress bar and the "no results" text.
 */
using System.Collections.ObjectModel;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Command;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Core.ViewModel;
using ObmeVo.Accelerate.Droid.Adaptors;
using System;

namespace ObmeVo.Accelerate.Droid.Fragments
{
    public class WorkListFragment : BaseFragment
    {
        /// <summary>
        /// Also kept in Arguments, which the system gives back to a fragment it recreates; OnCreate
        /// reads it from there.
        /// </summary>
        private string _fragmentType;
        /// <summary>
        /// The view model command that loads a page of results for this list's type, set by
        /// SetFragmentCommand; both the first load and later pages go through it.
        /// </summary>
        private RelayCommand<SearchCriteriaRequest> _fragmentCommand;
        /// <summary>
        /// The view model's live result collection for the current list, shared with the adaptor
        /// and scroll listener so they see rows the command adds.
        /// </summary>
        private ReadOnlyObservableCollection<Job> _worklistSearchResults;
        private ProgressBar _progressBar;
        #region Properties

        /// <summary>
        /// View models come from the app-wide locator, so state such as criteria, results and
        /// ignore flags outlives this fragment instance.
        /// </summary>
        private WorkSearchViewModel WorkSearchViewModel { get { return App.Locator.WorkSearchViewModel; } }
        private WorkCreatedByMeViewModel WorkCreatedByMeViewModel { get { return App.Locator.WorkCreatedByMeViewModel; } }
        private WorkAppliedViewModel WorkAppliedViewModel { get { return App.Locator.WorkAppliedViewModel; } }
        private WorkDetailsViewModel WorkDetailsViewModel { get { return App.Locator.WorkDetailsViewModel; } }
        public string FragmentType
        {
            get { return _fragmentType; }
            set { _fragmentType = value; }
        }

        private ProgressBar ProgressBar
        {
            // Looked up once per view (OnCreateView drops the old one); needs View to exist.
            get { return _progressBar ?? (_progressBar = View.FindViewById<ProgressBar>(Resource.Id.progressBarPull)); }
        }

        #endregion

        public static WorkListFragment NewInstance(string fragmentType)
        {
            var fragment = new WorkListFragment { Arguments = new Bundle(), FragmentType = fragmentType };
            // The key is "FragmentType" via nameof and must match the one OnCreate reads.
            fragment.Arguments.PutString(nameof(FragmentType), fragmentType);
            return fragment;
        }

        /// <summary>
        /// Any type other than the three known strings, null included, falls through to the
        /// created-by-me command.
        /// </summary>
        private void SetFragmentCommand(string fragmentType)
        {
            if (fragmentType == "BestFit")
            {
                _fragmentCommand = WorkSearchViewModel.LoadBestFitSearchResultsCommand;
                return;
            }
            if (fragmentType == "AllWorks")
            {
                _fragmentCommand = WorkSearchViewModel.LoadAllWorkSearchResultsCommand;
                return;
            }
            if (fragmentType == "AllWorksApplied")
            {
                _fragmentCommand = WorkAppliedViewModel.LoadAllWorkSearchResultsCommand;
                return;
            }
            _fragmentCommand = WorkCreatedByMeViewModel.LoadAllWorkSearchResultsCommand;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _fragmentType = Arguments.GetString(nameof(FragmentType));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Clears the cached progress bar so the ProgressBar property looks it up again in the
            // newly inflated view.
            _progressBar = null;
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.fragment_recycler_view, container, false); 
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            // All three view models are reset, not just the one for this type.
            WorkSearchViewModel.ResetCriteria();
            WorkCreatedByMeViewModel.ResetCriteria();
            WorkAppliedViewModel.ResetCriteria();
            // Must run before the first resume, since OnAccelerateResumeSuccess and OnPause use
            // _fragmentCommand.
            SetFragmentCommand(_fragmentType);
        }

        /// <summary>
        /// Subscribes before loading so the CanExecuteChanged raised around the first Execute
        /// already updates the progress bar.
        /// </summary>
        public override void OnAccelerateResumeSuccess()
        {
            _fragmentCommand.CanExecuteChanged += OnFragmentCommandExecuteChanged;
            LoadFragmentData();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Pairs with the subscription in OnAccelerateResumeSuccess, so each resume and pause
            // cycle leaves exactly one handler attached.
            _fragmentCommand.CanExecuteChanged -= OnFragmentCommandExecuteChanged;
        }

        /// <summary>
        /// CanExecute true is read as the command being idle (load finished), false as a load in
        /// progress.
        /// </summary>
        private void OnFragmentCommandExecuteChanged(object sender, EventArgs e)
        {
            if (ProgressBar != null)
            {
                if (_fragmentCommand.CanExecute(null))
                {
                    ProgressBar.Visibility = ViewStates.Gone;
                    NoResultView.Visibility = ViewStates.Visible;
                }
                else
                {
                    // The spinner only shows when nothing is listed yet, so paging in more rows
                    // under an existing list does not show it.
                    if (_worklistSearchResults != null && _worklistSearchResults.Count == 0)
                    {
                        ProgressBar.Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Handed to the scroll listener as a callback. It returns the server-side total for this
        /// type and, as a side effect, hides the "no results" text when the total is above zero, or
        /// shows it with a type-specific message when the total is zero.
        /// </summary>
        private int GetTotalAvailableCount(string fragmentType)
        {
            if (fragmentType == "BestFit")
            {
                if (WorkSearchViewModel.BestFitTotalCount > 0)
                {
                    NoResultView.Visibility = ViewStates.Invisible;
                }
                else
                {
                    NoResultView.Visibility = ViewStates.Visible;
                    NoResultView.Text = "No records found. Update your profile with interest areas and skills. Explore All work.";
                }
                return WorkSearchViewModel.BestFitTotalCount;
            }
            if (_fragmentType == "AllWorks")
            {
                if (WorkSearchViewModel.AllWorkTotalCount > 0)
                {
                    NoResultView.Visibility = ViewStates.Invisible;
                }
                else
                {
                    NoResultView.Visibility = ViewStates.Visible;
                    NoResultView.Text = "No records found.";
                }
                return WorkSearchViewModel.AllWorkTotalCount;
            }
            if (_fragmentType == "AllWorksApplied")
            {
                if (WorkAppliedViewModel.AllWorkTotalCount > 0)
                {
                    NoResultView.Visibility = ViewStates.Invisible;
                }
                else
                {
                    NoResultView.Visibility = ViewStates.Visible;
                    NoResultView.Text = "No records found.";
                }
                return WorkAppliedViewModel.AllWorkTotalCount;
            }
            if (WorkCreatedByMeViewModel.AllWorkTotalCount > 0)
            {
                NoResultView.Visibility = ViewStates.Invisible;
            }
            else
            {
                NoResultView.Visibility = ViewStates.Visible;
                NoResultView.Text = "No records found.";
            }
            return WorkCreatedByMeViewModel.AllWorkTotalCount;
        }

        /// <summary>
        /// Looked up again on every LoadFragmentData call; it is null until the first call.
        /// </summary>
        private TextView NoResultView;
        /// <summary>
        /// Reloads the list from its first record unless the view model's matching ignore flag is
        /// set. A set flag is cleared and nothing is rebuilt, so the shown list stays as is and
        /// only the next resume reloads.
        /// </summary>
        public void LoadFragmentData()
        {
            var load = false;
            var recyclerView = View.FindViewById<RecyclerView>(Resource.Id.work_list_recycler_view);
            NoResultView = View.FindViewById<TextView>(Resource.Id.txtNoResults);

            SearchCriteriaRequest searchCriteria = null;

            if (_fragmentType == "BestFit")
            {
                if (WorkSearchViewModel.IgnoreBestFitResetSearchResults)
                {
                    WorkSearchViewModel.IgnoreBestFitResetSearchResults = false;
                }
                else
                {
                    load = true;
                    WorkSearchViewModel.ResetBestFitResults();
                    NoResultView.Visibility = ViewStates.Invisible;
                    searchCriteria = WorkSearchViewModel.BestFitSearchCriteria;
                    // Setting the index to 0 restarts paging; the same criteria object goes to the
                    // scroll listener, which continues from here.
                    searchCriteria.CurrentRecordIndex = 0;
                    // Executes with the view model's own criteria, the same object held in
                    // searchCriteria.
                    _fragmentCommand.Execute(WorkSearchViewModel.BestFitSearchCriteria);
                    // The results collection is taken after ResetBestFitResults, so the adaptor
                    // gets the collection the new load fills.
                    _worklistSearchResults = WorkSearchViewModel.BestFitSearchResults;
                    NoResultView.Text = "No records found. Update your profile with interest areas and skills. Explore All work tab for more options.";
                }
            }
            else if (_fragmentType == "AllWorks")
            {
                if (WorkSearchViewModel.IgnoreAllWorksResetSearchResults)
                {
                    WorkSearchViewModel.IgnoreAllWorksResetSearchResults = false;
                }
                else
                {
                    load = true;
                    WorkSearchViewModel.ResetAllWorksResults();
                    NoResultView.Visibility = ViewStates.Invisible;
                    searchCriteria = WorkSearchViewModel.AllWorksSearchCriteria;
                    searchCriteria.CurrentRecordIndex = 0;
                    _fragmentCommand.Execute(WorkSearchViewModel.AllWorksSearchCriteria);
                    _worklistSearchResults = WorkSearchViewModel.AllWorkSearchResults;
                }
            }
            else if (_fragmentType == "AllWorksApplied")
            {
                if (WorkAppliedViewModel.IgnoreAllWorksResetSearchResults)
                {
                    WorkAppliedViewModel.IgnoreAllWorksResetSearchResults = false;
                }
                else
                {
                    load = true;
                    WorkAppliedViewModel.ResetResults();
                    NoResultView.Visibility = ViewStates.Invisible;
                    searchCriteria = WorkAppliedViewModel.AllWorksSearchCriteria;
                    searchCriteria.CurrentRecordIndex = 0;
                    _fragmentCommand.Execute(WorkAppliedViewModel.AllWorksSearchCriteria);
                    _worklistSearchResults = WorkAppliedViewModel.AllWorkSearchResults;
                }
            }
            else
            {
                // Created-by-me branch; it uses WorkCreatedByMeViewModel and its own ignore flag
                // like the other three.
                if (WorkCreatedByMeViewModel.IgnoreAllWorksResetSearchResults)
                {
                    WorkCreatedByMeViewModel.IgnoreAllWorksResetSearchResults = false;
                }
                else
                {
                    load = true;
                    WorkCreatedByMeViewModel.ResetResults();
                    NoResultView.Visibility = ViewStates.Invisible;
                    searchCriteria = WorkCreatedByMeViewModel.AllWorksSearchCriteria;
                    searchCriteria.CurrentRecordIndex = 0;
                    _fragmentCommand.Execute(WorkCreatedByMeViewModel.AllWorksSearchCriteria);
                    _worklistSearchResults = WorkCreatedByMeViewModel.AllWorkSearchResults;
                }
            }

            // A fresh layout manager, adaptor and scroll listener are built only when a load was
            // started above.
            if (load)
            {
                var layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
                recyclerView.SetLayoutManager(layoutManager);
                // The adaptor also gets NoResultView and the type string, so it can update the
                // empty-state text itself.
                var adaptor = new WorkListRecyclerViewAdaptor(FragmentType, _worklistSearchResults, NoResultView);
                adaptor.OnItemClick -= OnRecyclerItemClick;
                adaptor.OnItemClick += OnRecyclerItemClick;
                recyclerView.SetAdapter(adaptor);
                // Clearing first keeps a single infinite scroll listener on the RecyclerView after
                // repeated reloads.
                recyclerView.ClearOnScrollListeners();
                // The listener pages through the same criteria, results and command, and uses
                // GetTotalAvailableCount to know the total.
                recyclerView.AddOnScrollListener(new WorkListRecyclerViewInfiniteScrollListener(layoutManager, FragmentType, searchCriteria, _worklistSearchResults, _fragmentCommand, GetTotalAvailableCount));
            }
        }

        private void OnRecyclerItemClick(object sender, AccelerateSelectedItemEventArgs e)
        {
            // This exact-case match sends work created by the user to its shortlist instead of the
            // detail page.
            if (e.WorkListType == "AllWorksCreatedByMe")
            {
                WorkCreatedByMeViewModel.NavigateToShortlist(e.JobId);
                return;
            }
            // Applied work is matched case-insensitively; the flag is set on the detail view model
            // before the shared navigation below.
            if (e.WorkListType.ToLower() == "allworksapplied")
            {
                WorkDetailsViewModel.IsWorkApplied = true;
            }

            WorkSearchViewModel.NavigateToWorkDetail(e.JobId);
        }
    }
}
