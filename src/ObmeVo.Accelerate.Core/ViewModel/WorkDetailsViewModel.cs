/*
 * Drives the work details screen: it fetches one job's details by id and applies for a job, and
 * reports each result through an event instead of a return value. Both commands follow the same
 * pattern. A private busy flag is set, the job service call is awaited, the flag is cleared in
 * finally, and the event fires with the result or with null. Each flag blocks only its own
 * command, so a details load and an apply can run at the same time. GoBack sends a message on the
 * default messenger when IsDirty is false, then navigates back.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Services;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class WorkDetailsViewModel : BaseViewModel
    {
        private readonly IJobService _jobService;

        private RelayCommand<int> _loadJobDetailsCommand;
        private bool _loadingJobDetails;

        private RelayCommand<int> _applyJobCommand;
        private bool _isApplyingForJob;

        public WorkDetailsViewModel(ILogger logger, INavigationService navigationService,
            IAuthorizationService authorizationService, IJobService jobService) :
            base(logger, navigationService, authorizationService)
        {
            _jobService = jobService;
        }

        /// <summary>
        /// The injected job service must derive from BaseService, or this cast throws
        /// InvalidCastException.
        /// </summary>
        protected override void SetServicePlatformParameters(IPlatformParameters platformParameters)
        {
            base.SetServicePlatformParameters(platformParameters);
            ((BaseService)_jobService).PlatformParameters = platformParameters;
        }

        public event JobDetails OnJobDetailsFetchCompletion;
        public delegate void JobDetails(JobDetailLite jobDetails);

        public event ApplyForJobDelegate OnApplyForJobComplete;
        public delegate void ApplyForJobDelegate(OperationResponse response);

        /// <summary>
        /// Each set calls RaiseCanExecuteChanged on LoadUserJobDetailsCommand, so controls bound to
        /// it stay disabled for the whole fetch.
        /// </summary>
        private bool IsLoadingJobDetails
        {
            get { return _loadingJobDetails; }
            set
            {
                _loadingJobDetails = value;
                LoadUserJobDetailsCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The int parameter is the job id. While a fetch is running, CanExecute returns false for
        /// every id, so two jobs' details are never fetched in parallel through this command.
        /// </summary>
        public RelayCommand<int> LoadUserJobDetailsCommand => _loadJobDetailsCommand ??
                                                              (_loadJobDetailsCommand =
                                                                  new RelayCommand<int>(async jobId =>
                                                                  {
                                                                      await LoadJobDetails(jobId);
                                                                  }, jobId => !IsLoadingJobDetails));

        private async Task LoadJobDetails(int jobId)
        {
            JobDetailLite jobDetails = null;
            try
            {
                IsLoadingJobDetails = true;
                jobDetails = await _jobService.GetJobDetails(jobId);
            }
            catch (Exception)
            {
                // A failed fetch is reported below, as null details.
            }
            finally
            {
                IsLoadingJobDetails = false;
                // Raised inside finally, so subscribers are always told the call ended; on a
                // failed fetch they receive null.
                OnJobDetailsFetchCompletion?.Invoke(jobDetails);
            }
        }

        /// <summary>
        /// This flag guards only PostApplyJobCommand; it does not affect details loading.
        /// </summary>
        private bool IsApplyingForJob
        {
            get { return _isApplyingForJob; }
            set
            {
                _isApplyingForJob = value;
                PostApplyJobCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The command parameter is the id of the job to apply for. The command is created lazily
        /// on first access, like the details command.
        /// </summary>
        public RelayCommand<int> PostApplyJobCommand => _applyJobCommand ??
                                                        (_applyJobCommand =
                                                            new RelayCommand<int>(async jobId =>
                                                            {
                                                                await ApplyForJob(jobId);
                                                            }, jobId => !IsApplyingForJob));

        private async Task ApplyForJob(int jobId)
        {
            OperationResponse response = null;
            try
            {
                IsApplyingForJob = true;
                response = await _jobService.ApplyForJob(jobId);
            }
            catch (Exception)
            {
                // A failed apply is reported below, as a null response.
            }
            finally
            {
                IsApplyingForJob = false;
                // As with details loading, a failed apply delivers a null response.
                OnApplyForJobComplete?.Invoke(response);
            }
        }

        public void GoBack()
        {
            // Recipients registered on Messenger.Default for NotificationMessage<string> are told
            // that the user left without changes. The same string is passed as both content and
            // notification. The message is sent before the navigation service's GoBack is called.
            if (!IsDirty)
            {
                var message = new NotificationMessage<string>("WORK_DETAIL_BACK_WITH_NO_DATA_CHANGE",
                    "WORK_DETAIL_BACK_WITH_NO_DATA_CHANGE");
                Messenger.Default.Send(message);
            }
            _navigationService.GoBack();
        }

        /// <summary>
        /// Nothing in this class sets IsDirty. The owner of the view model must set it to true to
        /// stop GoBack from sending the no-change message.
        /// </summary>
        public bool IsDirty { get; set; }

        public bool IsWorkApplied { get; set; }
    }
}
