namespace ObmeVo.Accelerate.Contracts.Entities
{
    /// <summary>
    /// Notification kinds as UserNotificationLite.NotificationType holds them (Constants.NotificationType).
    /// </summary>
    public enum NotificationType
    {
        EvaluateJobSeekerNoAction = 2,
        JobAcceptedByPoster = 3,
        JobRejectedByPoster = 4
    }
}
