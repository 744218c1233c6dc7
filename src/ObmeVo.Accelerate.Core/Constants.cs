/*
 * Groups the app's fixed values into nested structs that hold only const members: service and
 * sign-in settings, list page size, navigation and menu keys, filter and list keys, message keys,
 * user-facing texts, and integer codes for status, notification and user types. The structs act
 * only as named groups, and every member is reached through the type name without creating an
 * instance. C# copies const values into each assembly that reads them when it is compiled, so a
 * change here reaches other assemblies only after they are rebuilt.
 */
namespace ObmeVo.Accelerate.Core
{
    public class Constants
    {
       
        public struct ServiceUrls
        {
            public const string Accelerate = "https://accelerate-api.example/accelerate/api/api";
        }


        /// <summary>
        /// RESOURCE has the same text as ServiceUrls.Accelerate plus one trailing slash, so the two
        /// are not equal under exact string comparison; if the host changes, both need updating.
        /// </summary>
        public struct Authentication
        {
            public const string REDIRECTURL = "http://accelerate-app.example/redirecturi";
            public const string CLIENTID = "<CLIENT_ID>";
            public const string RESOURCE = "https://accelerate-api.example/accelerate/api/api/";

        }

        public struct GeneralKeys
        {
            /// <summary>
            /// Items per page for recycler lists, fixed at build time like every const here.
            /// </summary>
            public const int RecyclerPageSize = 20;
            public const string HockeyAppId = "<HOCKEYAPP_ID>";

        }

        public struct NavigationKeys
        {
            public const string Splash = "Splash";
            public const string Main = "Main";
            public const string WorkSearchActivity = "WorkSearchActivity";
            public const string WorkCreatedByMeActivity = "WorkCreatedByMeActivity";
            public const string FilterActivity = "FilterActivity";
            public const string WorkDetails = "WorkDetails";
            public const string WorkSearchFilterActivity = "WorkSearchFilterActivity";
            public const string PostWorkActivity = "PostWorkActivity";
            public const string Skills = "Skills";
            public const string MarketPlace = "MarketPlace";
            public const string HaveYourSay = "HaveYourSay";
            public const string ShortlistPerformer = "ShortlistPerformer";
            public const string UserNotificationActivity = "UserNotificationActivity";
            public const string UnAuthorizedUserActivity = "UnAuthorizedUserActivity";
            public const string LegalInformation = "LegalInformationActvity";
            public const string Copyright = "CopyrightActivity";
            public const string SecurityPolicy = "SecurityPolicy";
            public const string HowItWorks = "HowItWorksActivity";
            public const string WorkApplied = "WorkAppliedActivity";
        }

        /// <summary>
        /// There are eleven menu positions, numbered 0 through 10 with no gaps or repeats. To keep
        /// them contiguous, adding an item at 3 moves PostNewWork to 4 and shifts each later value
        /// up by one, ending at 11.
        /// </summary>
        public struct NavigationMenuIndexKeys
        {
            public const int Home = 0;
            public const int AllWork = 1;
            public const int WorkCreatedByMe = 2;
            public const int PostNewWork = 3;
            public const int Skills = 4;
            public const int HaveYourSay = 5;
            public const int HowItWorks = 6;
            public const int MarketPlace = 7;
            public const int ShortlistPerformer = 8;
            public const int LegalInformation = 9;
            public const int WorkApplied = 10;
        }

        public struct FilterTypes
        {
            public const string Skills = "Skills";
            public const string EstimatedHours = "EstimatedHours";
            public const string Status = "Status";

        }

        /// <summary>
        /// Each value equals its field name. AllWorksCreatedByMe is different text from
        /// WorkCreatedByMeTypeKeys.WorkCreatedByMe, so the two are not interchangeable.
        /// </summary>
        public struct WorkListTypeKeys
        {
            public const string BestFit = "BestFit";
            public const string AllWorks = "AllWorks";
            public const string AllWorksCreatedByMe = "AllWorksCreatedByMe";
            public const string AllWorksApplied = "AllWorksApplied";
        }

        public struct WorkCreatedByMeTypeKeys
        {
            public const string WorkCreatedByMe = "WorkCreatedByMe";
        }

        /// <summary>
        /// Each value repeats its field name in upper snake case, so a sender and receiver that
        /// both use these constants agree on the exact text.
        /// </summary>
        public struct MessangerKeys
        {
            public const string FILTER_BACK_WITH_NO_DATA_CHANGE = "FILTER_BACK_WITH_NO_DATA_CHANGE";
            public const string WORK_DETAIL_BACK_WITH_NO_DATA_CHANGE = "WORK_DETAIL_BACK_WITH_NO_DATA_CHANGE";
            public const string SHORTLIST_BACK_WITH_NO_DATA_CHANGE = "SHORTLIST_BACK_WITH_NO_DATA_CHANGE";
        }

        /// <summary>
        /// These keys are all lower case, unlike the mixed-case WorkListTypeKeys values. Default
        /// string comparison in C# is case-sensitive, so "allworks" does not equal "AllWorks".
        /// </summary>
        public struct ContentProviderKeys
        {
            public const string Allworks = "allworks";
            public const string AllWorkCreated = "allworkcreated";

        }

        /// <summary>
        /// WaitOperationText has the same text as PostJobMessages.OperationInProgress, but they are
        /// separate constants, so editing one leaves the other unchanged.
        /// </summary>
        public struct HaveYourSayText
        {
            public const string WaitOperationText = "Please wait, Previous operation in progress...";
            public const string SubmittingFeedbackText = "Submitting Feedback. Please wait...";
            public const string SuccessFeedbackText = "Thank you, Feedback submitted succesfully.";
            public const string FailedFeedbackText = "Feedback submission failed.";
        }

        public struct WorkDetailText
        {
            public const string Applying = "Applying...";
            public const string SuccessMessage = "It's done! Work applied successfully.";
            public const string FailureMessage = "Error. Work acceptance Failed.";
            public const string India = "INDIA";
        }

        public struct PostJobMessages
        {
            public const string TitleRequired = "Please enter title.";
            public const string DescriptionRequired = "Please enter description.";
            public const string SkillRequired = "Please select at least one skill.";
            public const string WorkCategoryRequired = "Please select work category.";
            public const string HoursRequired = "Hours should be greater than 0.";
            public const string OperationInProgress = "Please wait, Previous operation in progress...";
            public const string AcceptToContinue = "Please accept to continue.";
            public const string CreateWorkIP = "Creating work. Please wait...";
            /// <summary>
            /// Ends with a colon and a space so a work ID can be appended directly; appending 42
            /// gives a message ending in "ID: 42".
            /// </summary>
            public const string JobCreatedSuccessfully = "Its done! Work is sucessfully posted with ID: ";
            public const string JobCreationFailed = "Job creation failed.";
            public const string ErrorUnKnowSkillType = "unknown skilltype";
        }

        public struct SkillandInterestText
        {
            public const string msg_select_oneskill = "Please select at least one skill to save.";
            public const string msg_saveinterest_success = "Interest area(s) saved successfully.";
            public const string msg_saveinterest_failed = "Interest area(s) save failed.";
            public const string msg_deleteinterest_success = "Interest area deleted successfully.";
            public const string msg_deleteinterest_failed = "Interest area(s) delete failed.";
        }

        public struct UserNotificationText
        {
            public const string msg_deleteusernotification_success = "User notification deleted successfully.";
            public const string msg_deleteusernotification_failed = "User notification delete failed.";
            public const string msg_deleteUserNotification = "Deleting. Please wait...";
        }

        /// <summary>
        /// Error is 0 and Success is 1; any other value matches neither.
        /// </summary>
        public struct ResponseStatus
        {
            public const int Error = 0;
            public const int Success = 1;
        }

        public struct NotificationType
        {
            public const int WorkStatusApproval = 0;
            public const int EffortSubmission = 1;
            public const int ApplicantsApproval = 2;
            public const int ApplicantApproved = 3;
            public const int ApplicantRejected = 4;
        }



        /// <summary>
        /// These status codes start at 31, not zero, so they cannot double as zero-based indexes;
        /// compare against the constants themselves.
        /// </summary>
        public struct ApplicationStatus
        {
            public const int Approved = 31;
            public const int Rejected = 32;
            public const int Applied = 33;
        }

        public struct UserType
        {
            public const int Applicant = 0;
            public const int Performer = 1;
        }

        public struct NotificationText
        {
            /// <summary>
            /// ApplicantsApprovalFirst ends with a space and ApplicantsApprovalSecond starts with
            /// one, so text placed between them is spaced on both sides when joined as First + text
            /// + Second.
            /// </summary>
            public const string ApplicantsApprovalFirst = "Please take a minute and evaluate ";
            public const string ApplicantsApprovalSecond = " for the work you created";

            /// <summary>
            /// ApplicantApprovalText has no trailing space, while the next two fragments start with
            /// one, so appending either one directly is spaced correctly. Both of those end with a
            /// space for whatever text follows.
            /// </summary>
            public const string ApplicantApprovalText = "Your Application";
            public const string ApplicantApprovalSecondText = " has been approved by the ";
            public const string ApplicantRejectedText = " has been rejected by the ";
        }


    }

}
