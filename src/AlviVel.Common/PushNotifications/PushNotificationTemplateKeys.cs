namespace AlviVel.Common.PushNotifications
{
    /// <summary>
    /// Key names for push notification templates.
    /// </summary>
    public static class PushNotificationTemplateKeys
    {
        /// <summary>
        /// The key for types.
        /// </summary>
        public const string Type = "type";

        /// <summary>
        /// The key for values.
        /// </summary>
        public const string Value = "value";

        /// <summary>
        /// The key for titles.
        /// </summary>
        public const string Title = "title";

        /// <summary>
        /// The key for body messages.
        /// </summary>
        public const string Body = "body";
    }
}
