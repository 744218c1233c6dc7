/*
 * Describes a notification made of an id, a numeric type, a list of jobs, a list of user mail ids
 * and an InBayId, with each setter raising PropertyChanged through Set.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class UserNotificationLite : BaseEntity
    {
        private int _id;
        public int Id
        {
            get { return _id; }
            set { Set(() => Id, ref _id, value); }
        }

        private int _notificationType;
        public int NotificationType
        {
            get { return _notificationType; }
            set { Set(() => NotificationType, ref _notificationType, value); }
        }

        /// <summary>
        /// JobList and UserMailIds are replaced, not merged, on assignment; Set compares
        /// references, so edits inside either list raise no PropertyChanged.
        /// </summary>
        private IList<Job> _jobList;
        public IList<Job> JobList
        {
            get { return _jobList; }
            set { Set(() => JobList, ref _jobList, value); }
        }

        private IList<string> _userMailIds;
        public IList<string> UserMailIds
        {
            get { return _userMailIds; }
            set { Set(() => UserMailIds, ref _userMailIds, value); }
        }

        private int _inbayId;
        public int InBayId
        {
            get { return _inbayId; }
            set { Set(() => InBayId, ref _inbayId, value); }
        }
    }
}
