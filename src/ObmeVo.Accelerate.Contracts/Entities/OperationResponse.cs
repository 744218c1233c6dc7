/*
 * Defines a base response with an integer code and a message, two status enums that both map Error
 * to 0 and Success to 1, and integer user type constants.
 */
namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class OperationResponse : BaseEntity
    {
        private int _responseCode;

        /// <summary>
        /// An int rather than OperationStatusCode, so compare it against
        /// (int)OperationStatusCode.Success, which is 1.
        /// </summary>
        public int ResponseCode
        {
            get { return _responseCode; }
            set { Set(() => ResponseCode, ref _responseCode, value); }
        }

        private string _message;

        public string Message
        {
            get { return _message; }
            set { Set(() => Message, ref _message, value); }
        }
        
    }

    /// <summary>
    /// Response codes as the service sends them (Constants.ResponseStatus).
    /// </summary>
    public enum OperationStatusCode
    {
        Error = 0,
        Success = 1
    }

    /// <summary>
    /// Applicant kinds as ApplicantLite.UserType holds them (Constants.UserType).
    /// </summary>
    public static class UserType
    {
        public const int Applicant = 0;
        public const int Performer = 1;
        /// <summary>
        /// Has the same value as Applicant, so both compare equal to 0.
        /// </summary>
        public const int AppServiceProvider = Applicant;
    }
}

namespace ObmeVo.Accelerate.Contracts
{
    public enum ServiceResponseStatus
    {
        Error = 0,
        Success = 1
    }
}
