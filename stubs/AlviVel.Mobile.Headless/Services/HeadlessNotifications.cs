// Stands in for the Android head's push plumbing (AlviVel.Mobile.Droid): FirebaseNotificationService.OnNewToken (the device token Firebase gives the install) and MainActivity.HandleNotificationFromIntent (a tapped notification's "type" and "value" extras handed to the app).
using System;
using System.Threading.Tasks;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.PushNotifications;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Notification.Handlers;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using Microsoft.Extensions.DependencyInjection;

namespace AlviVel.Mobile.Headless.Services
{
    public static class HeadlessNotifications
    {
        /// <summary>
        /// As OnNewToken: a token is stored only while push registration is not ready, so an install keeps its first
        /// one. Firebase gives each install its own token; this one is made up.
        /// </summary>
        public static async Task NewToken()
        {
            if (StaticServiceProvider.GetRequiredService<PushRegistrationState>().IsReady())
                return;
            var token = new DeviceToken("headless-" + Guid.NewGuid().ToString("N"));
            await StaticServiceProvider.GetRequiredService<IStored<PushRegistration>>().StoreOrUpdate(new PushRegistration(token));
        }

        /// <summary>
        /// As HandleNotificationFromIntent: the payload of the notification the user tapped goes to the app's
        /// handler, as not received in the foreground; without a type there is nothing to hand on.
        /// </summary>
        public static async Task Open(string type, string value)
        {
            if (type == null)
                return;
            await StaticServiceProvider.GetRequiredService<IPushNotificationHandler>().Handle(new PushNotificationData(type, value), false);
        }
    }
}
