/*
 * Wraps a device token string in the NonEmptyString base type and declares the error definition
 * used when a received device token is invalid.
 */
using AlviVel.Common.Error;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Mobile.UI.Services.Notification.Registration {
    public class DeviceToken : NonEmptyString {
        public static readonly ErrorDefinition InvalidDeviceToken = E.Define("InvalidDeviceToken", "Device Token received is invalid ");
        
        public DeviceToken(string token) : base(token) { }
    }
}
