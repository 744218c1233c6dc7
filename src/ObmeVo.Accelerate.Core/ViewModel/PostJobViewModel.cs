/*
 * Backs a form for posting a work item. It holds the title, description, hours, category,
 * initiative and chosen skills, and checks them with rules registered in the constructor before
 * sending them to the job service. LoadMasterDataCommand fills the category, initiative and skill
 * lookup lists. It reads them from Settings when all three are cached; otherwise it fetches them
 * from the service and writes them back to Settings. PostJobCommand validates, asks for
 * confirmation, shows a progress dialog, creates the job and reports the outcome.
 * JobPostInProgress blocks a second post meanwhile, and a successful post calls Reset to clear the
 * form.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Extensions;
using ObmeVo.Accelerate.Core.Helpers;
using ObmeVo.Accelerate.Core.Services;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class PostJobViewModel : ValidatableViewModel
    {
        #region Private field
        private readonly IJobService _jobservice;
        private string _title;
        private string _description;
        private double _hours;
        private readonly ObservableCollection<JobDomainTech> _skillList;
        private JobCategory _workCategory;
        private JobInitiative _initiative;
        private readonly ObservableCollection<JobInitiative> _initiativeList;
        private readonly ObservableCollection<JobCategory> _workCategoryList;
        private bool _jobPostInProgress;
        private RelayCommand<JobDomainTech> _addDomainTech;
        private RelayCommand _postJobCommand;
        private RelayCommand _resetModelCommand;
        private RelayCommand _loadMasterDataCommand;
        private bool _masterDataLoadingInProgress;
        #endregion
        #region Constructor
        public PostJobViewModel(IJobService jobservice, ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService) : base(logger, navigationService, authorizationService)
        {
            // Initiative has no rule, so it is optional, and PostJob sends a null initiative id
            // when none is chosen.
            AddRule(nameof(Title), () => !string.IsNullOrWhiteSpace(Title), "Please enter title.");
            AddRule(nameof(Description), () => !string.IsNullOrWhiteSpace(Description), "Please enter description.");
            AddRule(nameof(JobSkillList), () => JobSkillList?.Count > 0, "Please select at least one skill.");
            AddRule(nameof(WorkCategory), () => WorkCategory != null, "Please select work category.");
            AddRule(nameof(Hours), () => Hours > 0, "Hours should be greater than 0.");

            JobSkillList = new ObservableCollection<JobDomainTech>();
            // Each assignment inside the constructor call sets the private field and wraps that
            // same instance. Only this class can add items, which LoadMasterData does through the
            // fields.
            SkillList = new ReadOnlyObservableCollection<JobDomainTech>(_skillList = new ObservableCollection<JobDomainTech>());
            InitiativeList = new ReadOnlyObservableCollection<JobInitiative>(_initiativeList = new ObservableCollection<JobInitiative>());
            WorkCategoryList = new ReadOnlyObservableCollection<JobCategory>(_workCategoryList = new ObservableCollection<JobCategory>());
            _jobservice = jobservice;
        }
        #endregion

        #region Public Property
        /// <summary>
        /// The injected job service must derive from BaseService to receive the platform
        /// parameters; otherwise this cast throws InvalidCastException.
        /// </summary>
        protected override void SetServicePlatformParameters(IPlatformParameters platformParameters)
        {
            base.SetServicePlatformParameters(platformParameters);
            ((BaseService)_jobservice).PlatformParameters = platformParameters;
        }
        public string Title
        {
            get { return _title; }
            set { Set(() => Title, ref _title, value); }
        }
        public string Description
        {
            get { return _description; }
            set { Set(() => Description, ref _description, value); }
        }
        public double Hours
        {
            get { return _hours; }
            set
            {
                // Set returns true only when the value really changes, so HoursText is
                // re-announced only then.
                if (Set(() => Hours, ref _hours, value))
                    RaisePropertyChanged(() => HoursText);
            }
        }
        public string HoursText
        {
            // Values below 1 display as empty text. For example, Hours 0.5 shows "" while the
            // stored value stays 0.5, and Hours 2 shows "2".
            get => !(Hours < 1) ? Hours.ToString() : string.Empty;
            set
            {
                // Blank input is parsed as "0", so clearing the box sets Hours to 0. Text that
                // fails to parse, such as "abc", leaves Hours unchanged.
                if (double.TryParse(string.IsNullOrWhiteSpace(value) ? "0" : value, out double parsedVal))
                    Hours = parsedVal;
            }
        }

        public ReadOnlyObservableCollection<JobDomainTech> SkillList { get; set; }
        public ObservableCollection<JobDomainTech> JobSkillList { get; set; }
        public JobCategory WorkCategory
        {
            get { return _workCategory; }
            set
            {
                if (Set(() => WorkCategory, ref _workCategory, value))
                    RaisePropertyChanged(() => WorkCategoryText);
            }
        }
        public JobInitiative Initiative
        {
            get { return _initiative; }
            set
            {
                if (Set(() => Initiative, ref _initiative, value))
                    RaisePropertyChanged(() => InitiativeText);
            }
        }
        /// <summary>
        /// Yields an empty string rather than null when nothing is selected.
        /// </summary>
        public string WorkCategoryText => WorkCategory?.JobCategoryName ?? "";
        public string InitiativeText => Initiative?.JobInitiativeName ?? "";
        public ReadOnlyObservableCollection<JobInitiative> InitiativeList { get; set; }
        public ReadOnlyObservableCollection<JobCategory> WorkCategoryList { get; set; }
        public bool JobPostInProgress
        {
            get => _jobPostInProgress;
            private set
            {
                _jobPostInProgress = value;
                // The command is notified on every assignment, even an unchanged one, so its
                // CanExecute is rechecked when a post starts and ends.
                PostJobCommand.RaiseCanExecuteChanged();
            }
        }
        public RelayCommand<JobDomainTech> AddDomainTech
        {
            // The command is created once on first use. The same skill is never added twice: a
            // skill with the same Name and Type, such as free text typed again, counts as the same.
            get => _addDomainTech ?? (_addDomainTech = new RelayCommand<JobDomainTech>((a) =>
                   {
                       if (!JobSkillList.Any(s => s.Name == a.Name && s.Type == a.Type))
                           JobSkillList.Add(a);
                   }));
        }
        public RelayCommand PostJobCommand
        {
            // CanExecute is false while a post runs, and PostJob checks the same flag itself for
            // calls that bypass CanExecute.
            get => _postJobCommand ?? (_postJobCommand = new RelayCommand(async () => { await PostJob(); }, () => !JobPostInProgress));
        }
        public RelayCommand ResetCommand
        {
            get => _resetModelCommand ?? (_resetModelCommand = new RelayCommand(Reset, () => true));
        }
        public override void Reset()
        {
            // While a post is running, Reset only shows a message (not awaited) and leaves the
            // form untouched.
            if (IsOperationInProgress)
            {
                NotifyUserWithMessage("Please wait, Previous operation in progress...");
                return;
            }

            base.Reset();
            PostJobCommand.RaiseCanExecuteChanged();
            Title = Description = string.Empty;
            WorkCategory = null;
            Initiative = null;
            Hours = 0;
            JobSkillList.Clear();
            SetFocus(nameof(Title));
        }
        public bool IsOperationInProgress => JobPostInProgress;
        /// <summary>
        /// Control runs validation, then confirmation, then the service call. The finally block
        /// always clears JobPostInProgress, and only after that can Reset succeed.
        /// </summary>
        async private Task PostJob()
        {
            if (IsOperationInProgress)
            {
                await NotifyUserWithMessage("Please wait, Previous operation in progress...");
                return;
            }

            ValidateModel();
            // When a rule fails, nothing is sent and the command's state is re-evaluated.
            if (HasError)
            {
                PostJobCommand.RaiseCanExecuteChanged();
                return;
            }
            // The flag is set before the confirmation dialog, so a second tap while the dialog is
            // open is refused.
            JobPostInProgress = true;
            CreateJobResponse response = null;
            bool creationStatusSent = false;
            try
            {
                var confirmationResult = await NotifyUserWithMessage("Hello Infician, Please confirm your details.", string.Empty, DialogMode.OkCancelWithQuestion);
                if (confirmationResult == DialogResult.Cancelled)
                {
                    await NotifyUserWithMessage("Please accept to continue.");
                    // This return still runs finally, which clears the flag. creationStatusSent is
                    // false here, so no progress dialog is closed.
                    return;
                }
                else
                {
                    // Not awaited, so the request proceeds while the progress dialog shows;
                    // creationStatusSent records that it must be closed.
                    NotifyUserWithMessage("Creating work. Please wait...", "", DialogMode.Progress);
                    creationStatusSent = true;
                }

                // WorkCategory is non-null here because its validation rule passed. Hours is
                // converted to decimal, and the selected skills go as the mapping.
                response = await _jobservice.CreateJob(new Job { JobTitle = Title, JobDescription = Description, JobDomainTechMapping = JobSkillList, JobCategoryId = WorkCategory.JobCategoryId, PlannedHours = (decimal)Hours, JobInitiativeId = Initiative?.JobInitiativeId, });
                NotifyUserWithMessage(string.Empty, string.Empty, DialogMode.None);
                // Cleared once the dialog is closed, so finally does not close it a second time.
                creationStatusSent = false;
                // On success the user sees the new JobId; otherwise the service's own message is
                // shown.
                string userMessage = response.ResponseCode == Constants.ResponseStatus.Success ? $"Its done! Work is sucessfully posted with ID: {response.JobId}" : response.Message;
                await NotifyUserWithMessage(userMessage, "");
            }
            catch (Exception)
            {
                await NotifyUserWithMessage("Job creation failed.", "");
            }
            finally
            {
                // This handles the path where CreateJob throws after the progress dialog opened:
                // the dialog is still flagged as shown and is closed here.
                if (creationStatusSent)
                    NotifyUserWithMessage(string.Empty, string.Empty, DialogMode.None);

                JobPostInProgress = false;
            }
            // Reset runs after finally has cleared JobPostInProgress; otherwise Reset's
            // in-progress guard would reject it.
            if (response?.ResponseCode == Constants.ResponseStatus.Success)
            {
                Reset();
            }
        }

        public void GoBack() => _navigationService.GoBack();
        #endregion
        #region MasterData
        public RelayCommand LoadMasterDataCommand
        {
            // LoadMasterData runs on the caller's (UI) thread, so the bound collections change
            // there. CanExecute reads a field that raises no change notice.
            get => _loadMasterDataCommand ?? (_loadMasterDataCommand = new RelayCommand(async () => { await LoadMasterData(); }, () => !_masterDataLoadingInProgress));
        }
        private async Task LoadMasterData()
        {
            // Keeps overlapping loads from adding the same items twice.
            if (_masterDataLoadingInProgress) return;
            _masterDataLoadingInProgress = true;
            try
            {
                // A category list with more than one entry counts as already loaded. This return
                // still passes through finally, which clears the flag.
                if (WorkCategoryList?.Count > 1) return;
                var skillCache = Settings.JobSkills;
                // Get data from cache first
                if (!string.IsNullOrWhiteSpace(Settings.WorkCategory) && !string.IsNullOrWhiteSpace(Settings.JobInitiatives) && skillCache?.Count > 1)
                {
                    // Categories and initiatives are sorted by name, ignoring case, so "alpha"
                    // comes before "Beta". Skills keep their stored order.
                    _workCategoryList.AddRange(Settings.WorkCategory.FromJson<ObservableCollection<JobCategory>>().OrderBy(a => a.JobCategoryName, StringComparer.OrdinalIgnoreCase));
                    _initiativeList.AddRange(Settings.JobInitiatives.FromJson<ObservableCollection<JobInitiative>>().OrderBy(a => a.JobInitiativeName, StringComparer.OrdinalIgnoreCase));
                    _skillList.AddRange(skillCache);
                    return;
                }

                // When the cache is incomplete, the lists come from the service and get the same
                // sorting.
                MasterData data = await _jobservice.GetJobMasterData();
                _workCategoryList.AddRange(data.Categories.OrderBy(a => a.JobCategoryName, StringComparer.OrdinalIgnoreCase));
                _skillList.AddRange(data.Skills);
                _initiativeList.AddRange(data.Initiatives.OrderBy(a => a.JobInitiativeName, StringComparer.OrdinalIgnoreCase));

                // cache them
                Settings.WorkCategory = _workCategoryList.ToJson();
                // The lists are saved after sorting, so the cached JSON is already in name order.
                Settings.JobInitiatives = _initiativeList.ToJson();
                Settings.JobSkills = _skillList;
            }
            catch (Exception)
            {
                // The message is not awaited. If the failure came after some AddRange calls, those
                // lists keep what was already added.
                NotifyUserWithMessage("Work categories and skills load failed.", "");
            }
            finally
            {
                _masterDataLoadingInProgress = false;
            }
        }
        #endregion
    }
}
