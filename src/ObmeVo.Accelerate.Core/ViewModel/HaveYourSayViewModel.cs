/*
 * Collects a comment and a rating from the user and submits them as a FeedbackRequest through the
 * injected feedback service. SaveFeedbackCommand runs SaveFeedback, which refuses to start while a
 * submission is pending, runs base validation, shows a progress dialog, awaits the service and
 * reports the outcome; its finally block hides the dialog and clears the in-progress flag. The
 * saveFeedbackInProgress field is shared state, read by the command's CanExecute, by
 * IsOperationInProgress and by Reset. A successful response ends in Reset clearing the form.
 */
using GalaSoft.MvvmLight.Command;
using ObmeVo.Accelerate.Contracts.Entities;
using ObmeVo.Accelerate.Contracts.Platform;
using ObmeVo.Accelerate.Contracts.Services;
using ObmeVo.Accelerate.Core.Services;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Core.ViewModel
{
    public class HaveYourSayViewModel : ValidatableViewModel
    {
        private IFeedbackService _feedbackService;
        private bool saveFeedbackInProgress;
        private RelayCommand saveFeedbackCommand;

        /// <summary>
        /// The injected feedback service must derive from BaseService, or the cast throws
        /// InvalidCastException; the base call runs first, then the same parameters go to the
        /// feedback service.
        /// </summary>
        protected override void SetServicePlatformParameters(IPlatformParameters platformParameters)
        {
            base.SetServicePlatformParameters(platformParameters);
            ((BaseService)_feedbackService).PlatformParameters = platformParameters;
        }

        public string FeedbackData { get; set; }
        public int RatingID { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [save feedback in progress].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [save feedback in progress]; otherwise, <c>false</c>.
        /// </value>
        public bool SaveFeedbackInProgress
        {
            get { return saveFeedbackInProgress; }
            // Raising CanExecuteChanged relies on the command already existing; SaveFeedback, the
            // only code that sets this property, runs solely through that command, so the command
            // has been created by then.
            private set
            {
                saveFeedbackInProgress = value;
                saveFeedbackCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HaveYourSayViewModel"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="authorizationService">The authorization service.</param>
        public HaveYourSayViewModel(ILogger logger, GalaSoft.MvvmLight.Views.INavigationService navigationService, IAuthorizationService authorizationService, IFeedbackService feedbackService)
            : base(logger, navigationService, authorizationService)
        {
            this._feedbackService = feedbackService;
        }

        /// <summary>
        /// Gets the save feedback command.
        /// </summary>
        /// <value>
        /// The save feedback command.
        /// </value>
        public RelayCommand SaveFeedbackCommand
        {
            get
            {
                // Created on first access and cached; CanExecute turns false while a submission is
                // pending.
                return saveFeedbackCommand
                       ?? (saveFeedbackCommand = new RelayCommand(
                           async () => { await SaveFeedback(); }, () => { return !saveFeedbackInProgress; }));
            }
        }

        /// <summary>
        /// Goes the back.
        /// </summary>
        public void GoBack()
        {
            _navigationService.GoBack();
        }

        public string Message { get; set; }
        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            // During a submission nothing is cleared, and the info message is shown without being
            // awaited.
            if (IsOperationInProgress)
            {
                NotifyUserWithMessage("Please wait, Previous operation in progress...", string.Empty, DialogMode.Info);
            }
            else
            {
                base.Reset();
                // Goes through the property rather than the field, so the command is created if
                // the view has not asked for it yet.
                SaveFeedbackCommand.RaiseCanExecuteChanged();
                Message = string.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is operation in progress.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is operation in progress; otherwise, <c>false</c>.
        /// </value>
        public bool IsOperationInProgress
        {
            get { return saveFeedbackInProgress; }
        }

        /// <summary>
        /// Saves the feedback.
        /// </summary>
        /// <returns></returns>
        private async Task SaveFeedback()
        {
            // A second guard besides CanExecute, covering calls made while the flag is already
            // set.
            if (IsOperationInProgress)
            {
                await NotifyUserWithMessage("Please wait, Previous operation in progress...", string.Empty, DialogMode.Info);
                return;
            }

            // Validation comes from the base class; on any error the method returns before the
            // flag is set or the service is called.
            ValidateModel();
            if (HasError)
            {
                saveFeedbackCommand.RaiseCanExecuteChanged();
                return;
            }

            bool showInfoMessage = false;
            OperationResponse response = null;
            try
            {
                // Set on the field directly; only the property setter in the finally block raises
                // CanExecuteChanged.
                saveFeedbackInProgress = true;

                // Not awaited, so the request starts while the progress dialog is still showing;
                // showInfoMessage records that the dialog must be hidden later.
                NotifyUserWithMessage
                            ("Submitting Feedback. Please wait...", string.Empty, DialogMode.OkWithProgress);
                showInfoMessage = true;

                var request = new FeedbackRequest
                {
                    Comments = FeedbackData,
                    RatingID=RatingID,
                };

                response = await _feedbackService.SaveFeedback(request);


                var msg = "";
                // On any code other than Success, the service's own message is shown instead of
                // the thank-you text.
                if (response.ResponseCode == Constants.ResponseStatus.Success)
                    msg = "Thank you, Feedback submitted succesfully.";
                else
                    msg = response.Message;

                await NotifyUserWithMessage(msg, "", DialogMode.Ok);
            }
            catch
            {
                // If the service call throws, the exception is swallowed into a generic message
                // and response stays null, so the form is not reset and the user's input is kept.
                await NotifyUserWithMessage("Feedback submission failed.", string.Empty, DialogMode.Ok);
            }
            finally
            {

                // Sends HideInfo only if the progress dialog was actually requested, so a failure
                // before that point sends no stray hide.
                if (showInfoMessage)
                    NotifyUserWithMessage(string.Empty, string.Empty, DialogMode.HideInfo);

                SaveFeedbackInProgress = false;
            }
            // Runs after finally has cleared the flag, so Reset skips its in-progress branch; the
            // null check covers a service call that threw.
            if (response?.ResponseCode == Constants.ResponseStatus.Success)
            {
                Reset();
            }
        }

    }
}
