namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class OperationResponse : BaseEntity
    {
        private int _responseCode;

        /// <summary>
        /// A plain int, so zero is both the default and a possible real code; the meaning of its
        /// values is not defined here.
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
}
