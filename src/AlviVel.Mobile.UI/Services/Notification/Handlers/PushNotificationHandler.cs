/*
 * Turns raw push notification data into a typed notification and routes it to the matching
 * handler. Handle parses the data with the shared serialisation and switches on the concrete
 * notification type. Fetch nudges go straight to their handler. Tier-change, low-battery and
 * lost-contact notifications are first converted to remote messages and then passed to their own
 * handler. HandleInBackground hands the same work to BackgroundTasks so the caller does not await
 * it. The injected handlers are kept for the object's lifetime and shared by every call.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Async;
using AlviVel.Common.Logging;
using AlviVel.Common.PushNotifications;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Notification.Handlers.FetchNudges;
using AlviVel.Mobile.UI.Services.Notification.Handlers.LostContact;
using AlviVel.Mobile.UI.Services.Notification.Handlers.LowBattery;
using AlviVel.Mobile.UI.Services.Notification.Handlers.TierChange;

namespace AlviVel.Mobile.UI.Services.Notification.Handlers
{
    public class PushNotificationHandler : IPushNotificationHandler
    {
        private readonly ILogger _logger;
        private readonly ISerialisation _serialisation;
        private readonly BackgroundTasks _backgroundTasks;
        private readonly IFetchNudgeHandler _fetchNudgeHandler;
        private readonly ITierChangeHandler _tierChangeHandler;
        private readonly ILowBatteryNotificationHandler _lowBatteryNotificationHandler;
        private readonly ILostContactNotificationHandler _lostContactNotificationHandler;
        
        public PushNotificationHandler(ILogger logger,
                                       ISerialisation serialisation,
                                       BackgroundTasks backgroundTasks,
                                       IFetchNudgeHandler fetchNudgeHandler,
                                       ITierChangeHandler tierChangeHandler,
                                       ILowBatteryNotificationHandler lowBatteryNotificationHandler,
                                       ILostContactNotificationHandler lostContactNotificationHandler)
        {
            _fetchNudgeHandler = fetchNudgeHandler;
            _tierChangeHandler = tierChangeHandler;
            var tempLogger = logger;
            var tempSerialisation = serialisation;
            _logger = tempLogger;
            _serialisation = tempSerialisation;
            _backgroundTasks = backgroundTasks;
            _lowBatteryNotificationHandler = lowBatteryNotificationHandler;
            _lostContactNotificationHandler = lostContactNotificationHandler;
        }
        
        public async Task Handle(PushNotificationData data, bool handledWhileAppInForeground)
        {
            try
            {
                // When FromData returns Nothing, none of the cases below run and nothing is
                // logged.
                Maybe<PushNotification> notification = PushNotification.FromData(data, _serialisation);

                if (notification.HasValue)
                {
                    switch (notification.Value)
                    {
                        // Fetch nudges are handled whether or not the app is in the foreground,
                        // unlike the three cases below.
                        case FetchNudgePushNotification fetchNudge:
                        {
                            await _fetchNudgeHandler.Handle(fetchNudge.Ids);
                            break;
                        }
                        case TierChangePushNotification tierChange:
                        {
                            // When the notification arrives while the app is in the foreground,
                            // this case and the next two do nothing; only a notification handled
                            // outside the foreground is converted and dispatched.
                            if (!handledWhileAppInForeground)
                            {
                                var remoteMessage = _tierChangeHandler.ConvertFromPushNotification(tierChange);
                                await _tierChangeHandler.Handle(remoteMessage);
                            }
                            break;
                        }
                        case LowBatteryPushNotification lowBatteryNotification:
                        {
                            if (!handledWhileAppInForeground)
                            {
                                var remoteMessage = _lowBatteryNotificationHandler.ConvertFromPushNotification(lowBatteryNotification);
                                await _lowBatteryNotificationHandler.Handle(remoteMessage);
                            }
                            break;
                        }
                        case LostContactPushNotification lostContactNotification:
                        {
                            if (!handledWhileAppInForeground)
                            {
                                var remoteMessage = _lostContactNotificationHandler.ConvertFromPushNotification(lostContactNotification);
                                await _lostContactNotificationHandler.Handle(remoteMessage);
                            }
                            break;
                        }
                        // Reached by a parsed notification whose type has no case above, so a new
                        // notification type needs its own case here or it is only logged as a
                        // warning.
                        default:
                        {
                            _logger.Log(LogLevel.Warn, this, "No handling configured for recognised notification Kind");
                            break;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Exceptions from parsing or from any handler are logged and swallowed here, so
                // they do not reach the caller.
                _logger.Log(LogLevel.Error, this, e);
            }
        }
        
        public void HandleInBackground(PushNotificationData data, bool handleWhileAppInForeground)
        {
            // Wraps Handle in Task.Run and passes it to BackgroundTasks under the label
            // HandleInBackground; because Handle catches its own exceptions, handler errors stay
            // inside that task.
            _backgroundTasks.StartInBackgroundSync(() => Task.Run(async () => await Handle(data, handleWhileAppInForeground)), "HandleInBackground");
        }
    }
}
