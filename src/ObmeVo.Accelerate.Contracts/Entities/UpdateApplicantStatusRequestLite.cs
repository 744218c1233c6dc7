/*
 * Carries a job's title and id with a list of ApplicantLite entries, each holding its own Status
 * and IsSelected.
 */
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class UpdateApplicantStatusRequestLite : BaseEntity
    {
        private string _jobTitle;
        public string JobTitle
        {
            get { return _jobTitle; }
            set { Set(() => JobTitle, ref _jobTitle, value); }
        }

        private int _jobId;
        /// <summary>
        /// The property itself is named jobId in lower camel case, and name-based serializers and
        /// bindings see it that way.
        /// </summary>
        public int jobId
        {
            get { return _jobId; }
            set { Set(() => jobId, ref _jobId, value); }
        }
        private IList<ApplicantLite> _ApplicantInfo;
        public IList<ApplicantLite> ApplicantInfo
        {
            get { return _ApplicantInfo; }
            set { Set(() => ApplicantInfo, ref _ApplicantInfo, value); }
        }
    }
}
