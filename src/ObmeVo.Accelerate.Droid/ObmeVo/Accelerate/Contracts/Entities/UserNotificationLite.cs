/*
 * Notification entity with two extra fields, an owner and a list of user mail ids, plus a
 * constructor that copies the base fields from an existing UserNotification.
 */
using System.Collections.Generic;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class UserNotificationLite : UserNotification
    {
        public object Owner { get; set; }
        public List<string> UserMailIds { get; set; }
        public UserNotificationLite(UserNotification userNotification)
        {
            // Only the base fields listed here are copied; Owner and UserMailIds stay null until
            // they are set separately.
            this.DeletedByLoggedInUserByMail = userNotification.DeletedByLoggedInUserByMail;
            this.HasModifiedSkill = userNotification.HasModifiedSkill;
            this.SkillIconURL = userNotification.SkillIconURL;
            this.SkillName = userNotification.SkillName;
            this.IsTierConflict = userNotification.IsTierConflict;
            this.IsActive = userNotification.IsActive;
            this.CreatedBy = userNotification.CreatedBy;
            this.JobList = userNotification.JobList;
            this.LookupValue = userNotification.LookupValue;
            this.Message = userNotification.Message;
            this.NotificationId = userNotification.NotificationId;
            this.NotificationType = userNotification.NotificationType;
            this.ProjectCode = userNotification.ProjectCode;
            this.SeekerId = userNotification.SeekerId;
            this.UserId = userNotification.UserId;
        }
        /// <summary>
        /// Leaves every field at its default.
        /// </summary>
        public UserNotificationLite() { }
    }
}
