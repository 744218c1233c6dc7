/*
 * Fetches job statistics for the market place screen and returns them through an event instead of
 * a return value. LoadUserJobStatisticsCommand runs LoadJobStatistics, which sets a busy flag,
 * awaits the job service, then clears the flag and raises OnMarketJobStatisticsCompletion with the
 * result, or null if the call threw. The busy flag feeds the command's can-execute check, so the
 * command refuses a second run while one is in flight. Platform parameters passed to the base
 * class are also copied onto the job service.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Services;
using Microsoft.IdentityModel.Clients.ActiveDirectory;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class MarketPlaceViewModel : BaseViewModel
    {
        private readonly IJobService _jobService;

        private RelayCommand _loadJobStatisticsCommand;
        private bool _loadingJobStatistics;

        public MarketPlaceViewModel(ILogger logger, INavigationService navigationService,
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

        public event MarketJobStatistics OnMarketJobStatisticsCompletion;

        public delegate void MarketJobStatistics(JobStatistics jobStatistics);

        /// <summary>
        /// Each set calls RaiseCanExecuteChanged, so controls bound to the command are disabled
        /// while loading and enabled again afterwards.
        /// </summary>
        private bool IsLoadingJobStatistics
        {
            get { return _loadingJobStatistics; }
            set
            {
                _loadingJobStatistics = value;
                LoadUserJobStatisticsCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The command is created once, on first access; its can-execute predicate reads
        /// IsLoadingJobStatistics.
        /// </summary>
        public RelayCommand LoadUserJobStatisticsCommand => _loadJobStatisticsCommand ??
                                                            (_loadJobStatisticsCommand = new RelayCommand(async () =>
                                                            {
                                                                await LoadJobStatistics();
                                                            }, () => !IsLoadingJobStatistics));

        private async Task LoadJobStatistics()
        {
            JobStatistics jobStatistics = null;
            try
            {
                IsLoadingJobStatistics = true;
                jobStatistics = await _jobService.GetJobstatistics();
            }
            catch (Exception)
            {
                // A failed request is reported below, as null statistics.
            }
            finally
            {
                // The flag is cleared before the event fires, so a handler can start the command
                // again.
                IsLoadingJobStatistics = false;
                OnMarketJobStatisticsCompletion?.Invoke(jobStatistics);
            }
        }

        public void GoBack()
        {
            _navigationService.GoBack();
        }
    }
}
