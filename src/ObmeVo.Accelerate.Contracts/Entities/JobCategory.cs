/*
 * Adds a category id and name to the initiative fields of JobInitiative; Job extends it, so both
 * sets of values travel with each job as DataMembers.
 */
using GalaSoft.MvvmLight;
using System.Runtime.Serialization;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    [DataContract]
    public class JobCategory : JobInitiative
    {

        private int _jobCategoryId;
        [DataMember]
        public int JobCategoryId
        {
            get { return _jobCategoryId; }
            set { Set(() => JobCategoryId, ref _jobCategoryId, value); }
        }


        private string _jobCategoryName;
        [DataMember]
        public string JobCategoryName
        {
            get { return _jobCategoryName; }
            set { Set(() => JobCategoryName, ref _jobCategoryName, value); }
        }
    }
}
