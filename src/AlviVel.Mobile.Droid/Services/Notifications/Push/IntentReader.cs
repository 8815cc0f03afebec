/*
 * Extracts push notification data from the string extras "type" and "value" of an Android Intent.
 * It returns Nothing for a null intent, missing extras or a missing type. Any exception while
 * reading is logged as an error and also yields Nothing.
 */
using System;
using Android.Content;
using AlviVel.Common.Logging;
using AlviVel.Common.PushNotifications;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Droid.Services.Notifications.Push
{
    public class IntentReader : IIntentReader
    {
        private readonly ILogger _logger;

        public IntentReader(ILogger logger)
        {
            _logger = logger;
        }

        public Maybe<PushNotificationData> ExtractPushNotificationData(Intent intent)
        {
            if (intent == null)
            {
                return Maybe<PushNotificationData>.Nothing;
            }
            try
            {
                var extras = intent.Extras;
                if (extras != null)
                {
                    var type = extras.GetString("type");
                    // Only the type is required. The value is not checked, so the returned data
                    // can carry a null value.
                    if (type != null)
                    {
                        var value = extras.GetString("value");
                        return new PushNotificationData(type, value).ToMaybe();
                    }
                }
            }
            catch (Exception e)
            {
                // The failure is logged rather than rethrown, and the method falls through to
                // return Nothing.
                _logger.Log(LogLevel.Error, this, LogData.Create(e));
            }
            return Maybe<PushNotificationData>.Nothing;
        }
    }
}
