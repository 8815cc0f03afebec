/*
 * Brings this device's push notification tag registrations in line with the tags the app wants,
 * both on demand and on every connectivity change. TryUpdateRegistration returns early unless the
 * push registration state is ready and the device is connected. It then deregisters the
 * installation if the tags provider reports stored tags that are no longer wanted. After that it
 * registers any wanted tags that are not yet stored. A failure in either call is logged at info
 * level and does not stop the method.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Notification.Registration.TagRegistrations;

namespace AlviVel.Mobile.UI.Services.Notification.Registration {
    public class FetchNudgesRegistrationUpdaterService : IPushRegistrationUpdaterService {
        private readonly IConnectivity _connectivity;
        private readonly IApplicationState _state;
        private readonly IPushRegistrationService _pushRegistrationService;
        private readonly PushRegistrationState _pushRegistrationState;
        private readonly ILogger _logger;
        private readonly ITagsRegistrationsProvider _tagsRegistrationsProvider;

        public FetchNudgesRegistrationUpdaterService(
            IConnectivity connectivity, 
            IApplicationState state, 
            IPushRegistrationService pushRegistrationService, 
            PushRegistrationState pushRegistrationState,
            ILogger logger,
            ITagsRegistrationsProvider tagsRegistrationsProvider) {
            
            _connectivity = connectivity;
            _state = state;
            _pushRegistrationService = pushRegistrationService;
            _pushRegistrationState = pushRegistrationState;
            _logger = logger;
            _tagsRegistrationsProvider = tagsRegistrationsProvider;
            // The subscription fires on every connectivity change, including going offline; the
            // IsConnected check in TryUpdateRegistration filters out the offline case.
            _connectivity.ConnectivityChanged += ConnectivityHandle;
        }

        public async Task TryUpdateRegistration() {
            var isPushPrerequisiteReady = _pushRegistrationState.IsReady();
            if (!isPushPrerequisiteReady || !_connectivity.IsConnected) {
                return;
            }

            // Deregistration runs before registration because PushRegistrationService.Deregister
            // drops every notification for the installation and clears its tag store on success.
            // If that is the store the provider reads, every still-wanted tag then shows up as
            // missing below and is registered again.
            var deregisterTagsOfUserIds = _tagsRegistrationsProvider.GetExceededRegistration();
            if (deregisterTagsOfUserIds.Any()) {
                var deregistrationResult = await _pushRegistrationService.Deregister();
                // Only the error message is logged; the method goes on to the registration step
                // regardless.
                if (deregistrationResult.Failed) _logger.Log(LogEntry.Info(this, LogData.Create(deregistrationResult.Error.Value.Message)));
            }

            var tagToRegister = _tagsRegistrationsProvider.GetMissingRegistration();
            if (tagToRegister.Any()) {
                var registrationResult = await _pushRegistrationService.Register(tagToRegister);
                if (registrationResult.Failed) _logger.Log(LogEntry.Info(this, LogData.Create(registrationResult.Error.Value.Message)));
            }
        }

        /// <summary>
        /// The event arguments are ignored, so any connectivity change starts a full reconciliation
        /// attempt.
        /// </summary>
        private async void ConnectivityHandle(object sender, ConnectivityChangedEventArgs args) {
            await TryUpdateRegistration();
        }
    }
}
