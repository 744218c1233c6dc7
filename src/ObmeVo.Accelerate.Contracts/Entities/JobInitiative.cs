/*
 * Root of the Job hierarchy, holding an optional initiative id and name plus a user-specific flag.
 */
using GalaSoft.MvvmLight;
using System;
using System.Runtime.Serialization;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    [DataContract]
    public class JobInitiative : BaseEntity
    {
        /// <summary>
        /// Nullable, so a record can have no initiative; JobCategory and Job inherit this, so any
        /// job may carry a null id.
        /// </summary>
        private Nullable<int> _jobInitiativeId;
        [DataMember]
        public Nullable<int> JobInitiativeId
        {
            get { return _jobInitiativeId; }
            set { Set(() => JobInitiativeId, ref _jobInitiativeId, value); }
        }

        private string _jobInitiativeName;
        [DataMember]
        public string JobInitiativeName
        {
            get { return _jobInitiativeName; }
            set { Set(() => JobInitiativeName, ref _jobInitiativeName, value); }
        }
        /// <summary>
        /// Has no DataMember attribute, so DataContractSerializer leaves it out.
        /// </summary>
        private bool _isUserSpecific;

        public bool IsUserSpecific
        {
            get { return _isUserSpecific; }
            set { Set(() => IsUserSpecific, ref _isUserSpecific, value); }
        }
    }
}
