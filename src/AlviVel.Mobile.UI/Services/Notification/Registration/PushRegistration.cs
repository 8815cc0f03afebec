/*
 * Pairs a device token with an installation id; the one-argument constructor makes a fresh random
 * Guid, while the two-argument one restores a stored id.
 */
using System;

namespace AlviVel.Mobile.UI.Services.Notification.Registration {
    public class PushRegistration {
        public PushRegistration(DeviceToken token) {
            Token = token;
            InstallationId = Guid.NewGuid();
        }

        public PushRegistration(DeviceToken token, Guid installationId) {
            Token = token;
            InstallationId = installationId;
        }
        
        public DeviceToken Token { get; }
        public Guid InstallationId { get; }
    }
}
