/*
 * Handles Firebase Cloud Messaging callbacks in a service that other apps cannot start. OnNewToken
 * stores a PushRegistration built from a new token, but only while PushRegistrationState is not
 * ready. OnMessageReceived reads a type and value pair from the message data and passes it to a
 * push notification handler. A message without both keys is ignored. The handler comes from the
 * app's static service provider if it has been initialised. Otherwise crash reporting is set up
 * with the Raygun key from AndroidConfig, and a handler is built through
 * PushNotificationHandlerFactory with the Android time zone, SQLite, settings and logging services
 * registered.
 */
using System.Collections.Generic;
using Firebase.Messaging;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Logging;
using AlviVel.Common.PushNotifications;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Logging;
using AlviVel.Mobile.Settings;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Notification.Handlers;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using DeviceToken = AlviVel.Mobile.UI.Services.Notification.Registration.DeviceToken;

namespace AlviVel.Mobile.Droid.Services.Notifications.Push
{
    [global::Android.App.Service(Exported = false)]
    [global::Android.App.IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    [global::Android.App.IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseNotificationService : FirebaseMessagingService
    {
        public override async void OnNewToken(string token)
        {
            var logger = StaticServiceProvider.GetRequiredService<ILogger>();
            var pushRegistrationStorage = StaticServiceProvider.GetRequiredService<IStored<PushRegistration>>();
            var pushRegistrationState = StaticServiceProvider.GetRequiredService<PushRegistrationState>();
            // Once registration is ready, new tokens are not stored by this method.
            if (!pushRegistrationState.IsReady())
            {
                // A null or empty token is logged as an error and not stored.
                if (string.IsNullOrEmpty(token))
                {
                    logger.Log(AlviVel.Common.Logging.LogEntry.Error(this, LogData.Create(DeviceToken.InvalidDeviceToken.Message, token)));
                    return;
                }
                var pushRegistration = new PushRegistration(new DeviceToken(token));
                await pushRegistrationStorage.StoreOrUpdate(pushRegistration);
            }
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            var handler = GetNotificationHandler();
            // A message is handled only when its data has both a type key and a value key.
            var maybeDataExtracted = GetNotificationDataFromDictionary(message.Data);
            if (maybeDataExtracted.HasValue)
            {
                handler.Handle(maybeDataExtracted.Value, true);
            }
        }

        private Maybe<PushNotificationData> GetNotificationDataFromDictionary(IDictionary<string, string> notificationDictionary)
        {
            // For example, data holding type "walk" and value "42" yields
            // PushNotificationData("walk", "42"). Data with only a type yields Nothing.
            if (notificationDictionary.TryGetValue("type", out var type) && notificationDictionary.TryGetValue("value", out var value))
            {
                return new PushNotificationData(type, value).ToMaybe();
            }

            return Maybe<PushNotificationData>.Nothing;
        }

        private IPushNotificationHandler GetNotificationHandler()
        {
            // Once the app has built its service provider, that shared handler is used.
            if (StaticServiceProvider.IsInitialised)
            {
                return StaticServiceProvider.GetRequiredService<IPushNotificationHandler>();
            }
            var androidConfig = new AndroidConfig();
            // Crash reporting is attached before the fallback handler is built, so failures while
            // building it can be reported.
            Mindscape.Raygun4Net.RaygunClient.Initialize(androidConfig.RaygunApiKey).AttachCrashReporting();
            // On this path a handler is built on each call, with the Android implementations
            // passed in through the registration callback.
            return PushNotificationHandlerFactory.Make(serviceCollection =>
            {
                serviceCollection.AddSingleton<ITimeZoneProvider, TimeZoneProvider>();
                serviceCollection.AddSingleton<ISQLiteProvider, Database.SQLite_Android>();
                serviceCollection.AddSingleton<ISettings, Settings>();
                serviceCollection.AddSingleton<INativeLogProvider, RaygunAndroidLogProvider>();
            });
        }
    }
}
