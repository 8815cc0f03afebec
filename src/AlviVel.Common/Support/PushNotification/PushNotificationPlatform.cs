namespace AlviVel.Common.Support.PushNotification
{
    /// <summary>
    /// Enumeration of notification platform types.
    /// </summary>
    public enum PushNotificationPlatform
    {
        /// <summary>
        /// The platforms that can receive push notifications.
        /// </summary>
        Ios,
        Android
    }
}
