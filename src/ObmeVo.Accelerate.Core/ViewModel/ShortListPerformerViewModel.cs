/*
 * View model for shortlisting on a job: it loads a job's details, merges the job's performers into
 * the applicant list, sends the selected applicants with the job's chosen action as their status,
 * and can freeze a job. Each of the three async commands is guarded by a busy flag. The flag's
 * setter raises CanExecuteChanged, so the command is disabled while its call is running. The flag
 * is cleared in a finally block, so the command comes back even if the service call throws. GoBack
 * notifies listeners through the messenger when nothing changed, then navigates back.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Services;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class ShortlistPerformerViewModel : ValidatableViewModel
    {
        private readonly IJobService _jobService;

        public JobDetailLite ShortlistJobDetail { get; set; }

        public ShortlistPerformerViewModel(ILogger logger, INavigationService navigationService, IAuthorizationService authorizationService, IJobService jobService)
            : base(logger, navigationService, authorizationService)
        {
            this._jobService = jobService;
        }

        /// <summary>
        /// The job service must derive from BaseService; any other implementation makes this cast
        /// throw InvalidCastException.
        /// </summary>
        protected override void SetServicePlatformParameters(IPlatformParameters platformParameters)
        {
            base.SetServicePlatformParameters(platformParameters);
            ((BaseService)this._jobService).PlatformParameters = platformParameters;
        }

        #region Load ShortlistPerfomer

        private RelayCommand<int> _loadShortlistPerfomerCommand;

        private bool _loadingJobDetails;

        /// <summary>
        /// The setter reads the command property, which creates the command if it does not exist
        /// yet, so setting the flag first is safe.
        /// </summary>
        private bool IsLoadingJobDetails
        {
            get { return this._loadingJobDetails; }
            set
            {
                this._loadingJobDetails = value;
                this.LoadShortlistPerfomerCommand.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand<int> LoadShortlistPerfomerCommand
        {
            get
            {
                return _loadShortlistPerfomerCommand
                    ?? (_loadShortlistPerfomerCommand = new RelayCommand<int>(
                        async jobId =>
                        {
                            await this.LoadJobDetails(jobId);
                        },
                        jobId =>
                        {
                            return !IsLoadingJobDetails;
                        }));
            }
        }

        /// <summary>
        /// Each performer becomes an ApplicantLite marked as a Performer and preselected. It gets
        /// name, location, unit code, rating and skills, but no EmpId or email. ShortlistJobDetail
        /// is replaced only after the loop finishes; if the fetch throws, the previous value stays.
        /// </summary>
        private async Task LoadJobDetails(int jobId)
        {
            try
            {
                this.IsLoadingJobDetails = true;
                JobDetailLite jobDetails = await this._jobService.GetJobDetailLite(jobId);
                foreach (PerformerLite performer in jobDetails.Performers)
                {
                    ApplicantLite performerLite = new ApplicantLite();
                    performerLite.EmpName = performer.EmpName;
                    performerLite.Location = performer.Location;
                    performerLite.UnitCode = performer.UnitCode;
                    performerLite.AccelerateRating = performer.AccelerateRating;
                    performerLite.Skills = performer.Skills;
                    performerLite.UserType = UserType.Performer;
                    performerLite.IsSelected = true;
                    jobDetails.Applicants.Add(performerLite);
                }

                this.ShortlistJobDetail = jobDetails;
            }
            finally
            {
                this.IsLoadingJobDetails = false;
            }
        }

        #endregion Load ShortlistPerfomer

        #region SaveShortlistPerfomer

        private bool _savingPerformer;

        private RelayCommand<JobDetailLite> _saveShortListPerformerCommand;

        private bool IsSavingPerformer
        {
            get { return this._savingPerformer; }
            set
            {
                this._savingPerformer = value;
                this.SaveShortlistPerformerCommand.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand<JobDetailLite> SaveShortlistPerformerCommand
        {
            get
            {
                return this._saveShortListPerformerCommand
                    ?? (this._saveShortListPerformerCommand = new RelayCommand<JobDetailLite>(
                        async jobDetails =>
                        {
                            await this.SaveShortlistPerformer(jobDetails);
                        },
                        jobDetails =>
                        {
                            return !IsSavingPerformer;
                        }));
            }
        }

        /// <summary>
        /// Builds one status update for the job from the checked entries and sends it only when
        /// there is at least one. On success the view model is reset.
        /// </summary>
        private async Task SaveShortlistPerformer(JobDetailLite jobDetails)
        {
            try
            {
                this.IsSavingPerformer = true;

                UpdateApplicantStatusRequestLite saveShortlistPerfomerRequest = new UpdateApplicantStatusRequestLite();
                saveShortlistPerfomerRequest.jobId = jobDetails.JobId;

                saveShortlistPerfomerRequest.ApplicantInfo = new List<ApplicantLite>();

                foreach (ApplicantLite applicant in jobDetails.Applicants)
                {
                    // Performer rows added during loading are skipped whatever their selection.
                    // With applicant A1 selected, applicant A2 unselected and performer P1
                    // selected, only A1 is sent.
                    if (applicant.UserType == UserType.Applicant && applicant.IsSelected)
                    {
                        ApplicantLite employee = new ApplicantLite();
                        employee.EmpId = applicant.EmpId;
                        // Each selected applicant must have an EmailId, because Trim is called on
                        // it directly.
                        employee.EmailId = applicant.EmailId.Trim();
                        employee.Status = jobDetails.ActionPerformed;
                        saveShortlistPerfomerRequest.ApplicantInfo.Add(employee);
                    }
                }

                // When nothing is selected, no service call is made and the flag is simply cleared
                // again.
                if (saveShortlistPerfomerRequest.ApplicantInfo.Count > 0)
                {
                    OperationResponse saveShortlistPerfomerResponse = await this._jobService.ShortListApplicant(saveShortlistPerfomerRequest);

                    // Any non-success response code leaves Message and the loaded state as they
                    // were.
                    if (saveShortlistPerfomerResponse.ResponseCode == (int)OperationStatusCode.Success)
                    {
                        this.Reset();
                    }
                }
            }
            finally
            {
                this.IsSavingPerformer = false;
            }
        }

        #endregion SaveShortlistPerfomer

        public string Message { get; set; }

        /// <summary>
        /// Clears Message after the base reset has run.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            this.Message = string.Empty;
        }

        public bool IsDirty { get; set; }

        /// <summary>
        /// When IsDirty is false, a notification carrying the same string as content and
        /// notification is sent before navigating. When IsDirty is true, it only navigates.
        /// </summary>
        public void GoBack()
        {
            if (!this.IsDirty)
            {
                NotificationMessage<string> noDataChangeMessage = new NotificationMessage<string>("SHORTLIST_BACK_WITH_NO_DATA_CHANGE", "SHORTLIST_BACK_WITH_NO_DATA_CHANGE");
                Messenger.Default.Send<NotificationMessage<string>>(noDataChangeMessage);
            }

            this._navigationService.GoBack();
        }

        #region FreezeJob

        private RelayCommand<int> _FreezeJobCommand;

        private bool _isFreezingForJob;

        /// <summary>
        /// Unlike the other flags, this setter uses the command's backing field directly. It works
        /// because FreezeJob is reached only from that command's action, and by then the field has
        /// been assigned.
        /// </summary>
        private bool IsFreezingForJob
        {
            get { return this._isFreezingForJob; }
            set
            {
                this._isFreezingForJob = value;
                this._FreezeJobCommand.RaiseCanExecuteChanged();
            }
        }

        public RelayCommand<int> FreezeJobCommand
        {
            get
            {
                return this._FreezeJobCommand
                    ?? (this._FreezeJobCommand = new RelayCommand<int>(
                        async jobId =>
                        {
                            await this.FreezeJob(jobId);
                        },
                        jobId =>
                        {
                            return !this._isFreezingForJob;
                        }));
            }
        }

        /// <summary>
        /// The service call's result is not inspected; only the busy flag is set and cleared around
        /// it.
        /// </summary>
        private async Task FreezeJob(int jobId)
        {
            try
            {
                this.IsFreezingForJob = true;
                await this._jobService.FreezeJob(jobId);
            }
            finally
            {
                this.IsFreezingForJob = false;
            }
        }

        #endregion FreezeJob
    }
}
