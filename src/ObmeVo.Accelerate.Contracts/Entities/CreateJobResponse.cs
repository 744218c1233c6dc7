/*
 * An OperationResponse that also carries a job id, alongside the inherited response code and
 * message.
 */
namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class CreateJobResponse : OperationResponse
    {
        private int _jobId;

        public int JobId
        {
            get { return _jobId; }
            set { Set(() => JobId, ref _jobId, value); }
        }
    }
}
