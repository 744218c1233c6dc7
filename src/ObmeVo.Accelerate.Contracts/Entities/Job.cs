/*
 * Describes one job for data contract serialization: its id, title, description, planned hours,
 * status text and id, owner, skill mappings, applied count and a freeze flag. It derives from
 * JobCategory, which derives from JobInitiative, so each Job also carries the category and
 * initiative ids and names. Under DataContractSerializer only members marked DataMember are
 * written, and each setter notifies listeners through Set when its value changes.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    [DataContract]
    public class Job : JobCategory
    {
        private int _jobId;
        [DataMember]
        public int JobId
        {
            get { return _jobId; }
            set { Set(() => JobId, ref _jobId, value); }
        }

        private string _jobTitle;
        [DataMember]
        public string JobTitle
        {
            get { return _jobTitle; }
            set { Set(() => JobTitle, ref _jobTitle, value); }
        }

        private string _jobDescription;
        [DataMember]
        public string JobDescription
        {
            get { return _jobDescription; }
            set { Set(() => JobDescription, ref _jobDescription, value); }
        }

        /// <summary>
        /// Nullable, so a job with no planned hours can be told apart from one planned at zero.
        /// </summary>
        private decimal? _plannedHours;
        [DataMember]
        public decimal? PlannedHours
        {
            get { return _plannedHours; }
            set { Set(() => PlannedHours, ref _plannedHours, value); }
        }

        private string _jobStatus;
        [DataMember]
        public string JobStatus
        {
            get { return _jobStatus; }
            set { Set(() => JobStatus, ref _jobStatus, value); }
        }
        private string _owner;
        [DataMember]
        public string Owner
        {
            get { return _owner; }
            set { Set(() => Owner, ref _owner, value); }
        }
        /// <summary>
        /// Sits beside the JobStatus text; the class keeps no link between the two, so code that
        /// sets one must set the other itself.
        /// </summary>
        private int? _jobStatusId;
        [DataMember]
        public int? JobStatusId
        {
            get { return _jobStatusId; }
            set { Set(() => JobStatusId, ref _jobStatusId, value); }
        }


        /// <summary>
        /// Assigning a new list raises PropertyChanged; changes made inside the existing list do
        /// not, since Set compares references.
        /// </summary>
        private IList<JobDomainTech> _jobDomainTechMapping;
        [DataMember]
        public IList<JobDomainTech> JobDomainTechMapping
        {
            get { return _jobDomainTechMapping; }
            set { Set(() => JobDomainTechMapping, ref _jobDomainTechMapping, value); }
        }
       
        private int? _appliedCount;

        [DataMember]
        public int? AppliedCount
        {
            get { return _appliedCount; }
            set { Set(() => AppliedCount, ref _appliedCount, value); }
        }

        private bool _flgFreeze;
        [DataMember]
        public bool FlgJobFreeze
        {
            get { return _flgFreeze; }
            set { Set(() => FlgJobFreeze, ref _flgFreeze, value); }
        }

    }
}
