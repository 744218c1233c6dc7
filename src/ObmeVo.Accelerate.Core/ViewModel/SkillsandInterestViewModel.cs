/*
 * Holds a user's skill and interest areas for a screen where they are picked, saved and deleted.
 * LoadMasterDataCommand fills the read-only skill catalogue, and LoadUserProfileResultsCommand
 * caches the user's profile. SaveInterestCommand and DeleteInterestCommand send changes through
 * the user service, and on success they update the cached profile's UserInterest. Reset then
 * rebuilds JobSkillList from that cache and raises OnViewModelChanged. Each async command has its
 * own in-progress flag behind its CanExecute, and failures put a text in Message and notify the
 * view.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Helpers;
using ObmeVo.Accelerate.Core.Services;
using ObmeVo.Accelerate.Core.Extensions;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using ObmeVo.Accelerate.Contracts;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class SkillsandInterestViewModel : ValidatableViewModel
    {
            private readonly IJobService jobservice;
            /// <summary>
            /// Set to true after a successful save; nothing in this class sets it back to false.
            /// </summary>
            public bool isSaveSuccess;
            private readonly IUserService userService;
            private bool _loadingUserProfileResults;
            /// <summary>
            /// Starts as an empty profile, so Reset and the save path have an object to use before
            /// any profile load finishes.
            /// </summary>
            private UserProfile _userSkillandInterestProfile = new UserProfile();
            private readonly ObservableCollection<JobDomainTech> skillList;
            private RelayCommand _loadUserProfileResultsCommand;

        public SkillsandInterestViewModel(IJobService jobservice, IUserService userservice, ILogger logger,
            INavigationService navigationService, IAuthorizationService authorizationService)
            : base(logger, navigationService, authorizationService)
        {
            // The lambda reads InterestList when ValidateModel runs, not when the rule is added. A
            // null list gives null > 0, which is false, so it fails the same way an empty list
            // does.
            AddRule("InterestList", () => InterestList?.Count > 0, "Please select at least one skill to save.");

            InterestList = new ObservableCollection<JobDomainTech>();
            JobSkillList = new ObservableCollection<JobDomainTech>();
            // skillList is the only writable handle. SkillList wraps that same instance read-only,
            // so items LoadMasterData adds show up through SkillList.
            SkillList =
                new ReadOnlyObservableCollection<JobDomainTech>(
                    skillList = new ObservableCollection<JobDomainTech>());
            this.jobservice = jobservice;
            userService = userservice;
        }

        /// <summary>
        /// Both services are cast to BaseService, so an injected service that does not derive from
        /// it throws InvalidCastException here.
        /// </summary>
        protected override void SetServicePlatformParameters(IPlatformParameters platformParameters)
        {
            base.SetServicePlatformParameters(platformParameters);
            ((BaseService)jobservice).PlatformParameters = platformParameters;
            ((BaseService)userService).PlatformParameters = platformParameters;
        }

        public ReadOnlyObservableCollection<JobDomainTech> SkillList { get; set; }
        public ObservableCollection<JobDomainTech> JobSkillList { get; set; }

        public ObservableCollection<JobDomainTech> InterestList { get; set; }

        public string SkillCodeTechnology => "T";
        public string SkillCodeDomain => "D";
        public string SkillCodeOther => "O";

        #region SAVE INTEREST AREA COMMAND

        private bool _isInterestAreaSaveInProgress;
        private RelayCommand saveInterestCommand;

        /// <summary>
        /// The setter raises CanExecuteChanged so bound controls re-query the command and disable
        /// it while a save runs.
        /// </summary>
        private bool InterestAreaSaveInProgress
        {
            get { return _isInterestAreaSaveInProgress; }
            set
            {
                _isInterestAreaSaveInProgress = value;
                SaveInterestCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The async lambda means Execute returns before the save finishes, so SaveInterestAreas
        /// catches its own exceptions.
        /// </summary>
        public RelayCommand SaveInterestCommand => saveInterestCommand ??
                                                   (saveInterestCommand =
                                                       new RelayCommand(async () => await SaveInterestAreas(),
                                                           () => !InterestAreaSaveInProgress));

        #endregion

        #region DELETE INTEREST AREA COMMAND

        private bool _isInterestAreaDeleteInProgress;
        private RelayCommand<JobDomainTech> deleteInterestCommand;
        private RelayCommand resetModelCommand;
        public delegate void ViewModelChanged();
        /// <summary>
        /// Raised by NotifyView after a successful save or delete (through Reset) and after every
        /// caught failure.
        /// </summary>
        public event ViewModelChanged OnViewModelChanged;

        private bool InterestAreaDeleteInProgress
        {
            get { return _isInterestAreaDeleteInProgress; }
            set
            {
                _isInterestAreaDeleteInProgress = value;
                DeleteInterestCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// CanExecute ignores its argument; only the shared delete flag decides, so one running
        /// delete blocks all others.
        /// </summary>
        public RelayCommand<JobDomainTech> DeleteInterestCommand => deleteInterestCommand ??
                                                                    (deleteInterestCommand =
                                                                        new RelayCommand<JobDomainTech>(
                                                                            async jobDomainTech =>
                                                                                await DeleteInterestArea(jobDomainTech),
                                                                            jobDomainTech =>
                                                                                !InterestAreaDeleteInProgress));

        #endregion

        public RelayCommand ResetCommand => resetModelCommand ??
                                            (resetModelCommand = new RelayCommand(Reset, () => true));
        void NotifyView()
        {
            OnViewModelChanged?.Invoke();
        }
        /// <summary>
        /// JobSkillList gets a new collection filled from the cached profile, so it mirrors the
        /// cache and not the service. A view holding the old instance must re-read it when
        /// OnViewModelChanged fires. Message is cleared only after NotifyView. For example, after a
        /// successful save, handlers still read "Interest area(s) saved successfully." during the
        /// event, and the text is gone afterwards.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            SaveInterestCommand.RaiseCanExecuteChanged();
            JobSkillList=new ObservableCollection<JobDomainTech>();
            JobSkillList.AddRange(_userSkillandInterestProfile.UserInterest);
            NotifyView();
            Message = string.Empty;
        }

        private async Task SaveInterestAreas()
        {
            // Validation runs before the flag is set. On a rule failure no service call is made,
            // and the command's state is refreshed.
            ValidateModel();
            if (HasError)
            {
                SaveInterestCommand.RaiseCanExecuteChanged();
                return;
            }
            try
            {
                InterestAreaSaveInProgress = true;
                // Only UserInterest is filled; every other profile field goes out with its default
                // value.
                var result = await userService.SaveInterestArea(new UserProfile
                {
                    UserInterest = InterestList
                });

                Message = result.ResponseCode == (int)ServiceResponseStatus.Success
                    ? "Interest area(s) saved successfully."
                    : "Interest area(s) save failed.";
                // Any code other than Success counts as failure and leaves the cached profile and
                // JobSkillList unchanged.
                if (result.ResponseCode == (int)ServiceResponseStatus.Success)
                {
                    isSaveSuccess = true;
                    // Entries are appended without checking for ones already present in the cache.
                    foreach (JobDomainTech userInterestArea in InterestList)
                    {
                        _userSkillandInterestProfile.UserInterest.Add(userInterestArea);
                    }
                    Reset();
                }
            }
            catch (Exception)
            {
                Message = "Interest area(s) save failed.";
                NotifyView();
            }

            finally
            {
                // Runs on every path, including after Reset on success, so the command is
                // re-enabled.
                InterestAreaSaveInProgress = false;
            }
        }

        private async Task DeleteInterestArea(JobDomainTech jobDomainTech)
        {
            try
            {
                InterestAreaDeleteInProgress = true;
                var result = await userService.DeleteInterestArea(jobDomainTech);

                Message = result.ResponseCode == (int)ServiceResponseStatus.Success
                    ? "Interest area deleted successfully."
                    : "Interest area(s) delete failed.";
                if (result.ResponseCode == (int)ServiceResponseStatus.Success)
                {
                    // List Remove matches by Equals. Unless JobDomainTech defines its own
                    // equality, only the same instance that is in the cache gets removed.
                    _userSkillandInterestProfile.UserInterest.Remove(jobDomainTech);
                    Reset();
                }
            }
            catch
            {
                Message = "Interest area(s) delete failed.";
                NotifyView();
            }
            finally
            {
                InterestAreaDeleteInProgress = false;
            }
        }

       /// <summary>
       /// A plain auto-property that raises nothing itself; views learn of new text through
       /// OnViewModelChanged.
       /// </summary>
       public string Message { get; set; }

       public void GoBack()
       {
           _navigationService.GoBack();
       }

        private RelayCommand loadMasterDataCommand;
        private bool masterDataLoadingInProgress;
        public RelayCommand LoadMasterDataCommand
            =>
                loadMasterDataCommand ?? (loadMasterDataCommand = new RelayCommand(async () => await LoadMasterData(),
                        () => !masterDataLoadingInProgress));

        private async Task LoadMasterData()
        {
            // This guards direct calls as well, because Execute can be called without checking
            // CanExecute first.
            if (masterDataLoadingInProgress)
            {
                return;
            }

            try
            {
                masterDataLoadingInProgress = true;

                // The view model outlives the screen: a list filled on an earlier visit is kept.
                if (skillList.Count > 0) return;
                // Sources are tried in order: an already filled list, then the Settings.JobSkills
                // cache, then the job service. The service result is stored in Settings so later
                // loads can skip the service.
                var jobSkills = Settings.JobSkills;
                if (jobSkills?.Count > 0)
                {
                    skillList.AddRange(jobSkills);
                    return;
                }
                var masterData = await jobservice.GetJobMasterData();
                skillList.AddRange(masterData.Skills);
                // Reached only after the service path; the early returns above leave Settings
                // untouched.
                Settings.JobSkills = skillList;
            }
            catch (Exception)
            {
                Message = "Skills load failed.";
                NotifyView();
            }
            finally
            {
                masterDataLoadingInProgress = false;
            }
                           
        }

        /// <summary>
        /// Returns the current reference, and a profile load replaces it, so callers holding an
        /// earlier reference keep the old profile.
        /// </summary>
        public UserProfile UserSkillandInterestProfile
        {
            get
            {             
                return _userSkillandInterestProfile;
            }
        }

        /// <summary>
        /// Public so views can bind to it; the setter also refreshes
        /// LoadUserProfileResultsCommand's CanExecute.
        /// </summary>
        public bool IsLoadingUserProfileResults
        {
            get
            {
                return _loadingUserProfileResults;
            }
            set
            {
                _loadingUserProfileResults = value;
                LoadUserProfileResultsCommand.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand LoadUserProfileResultsCommand
        {
            get
            {
                if (_loadUserProfileResultsCommand == null)
                {
                    _loadUserProfileResultsCommand = new RelayCommand(
                                                          async () =>
                                                              await LoadUserProfileResultsCommandImplementation(),
                                                          () => !IsLoadingUserProfileResults);
                }

                return _loadUserProfileResultsCommand;
            }
        }

        private async Task LoadUserProfileResultsCommandImplementation()
        {
            try
            {
                IsLoadingUserProfileResults = true;

                UserProfile userSkillProfile = await userService.GetUserProfile();
                // A null result keeps the previous profile, which is the initial empty one if
                // nothing was loaded yet.
                if (userSkillProfile != null)
                {
                    // Loading does not call Reset, so JobSkillList reflects the new profile only
                    // after ResetCommand runs or a save or delete succeeds.
                    _userSkillandInterestProfile = userSkillProfile;                   
                }
            }
            catch (Exception)
            {
                Message = "Interest area(s) load failed.";
                NotifyView();
            }
            finally
            {
                IsLoadingUserProfileResults = false;
            }
        }
        
    }
}
