/*
 * Persists the device's push registration in application state. The token and installation id are
 * kept as two separate state values and rebuilt into a PushRegistration when Get is called. Both
 * methods finish synchronously and return completed tasks.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Error;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Error;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.State;

namespace AlviVel.Mobile.UI.Services.Notification.Registration {
    public class PushRegistrationStore : IStored<PushRegistration> {
        private readonly IApplicationState _state;
        public static readonly ErrorDefinition NotStored = E.Define("PushRegistrationNotStored",
            "Push Registration is not stored");

        public PushRegistrationStore(IApplicationState state) {
            _state = state;
        }

        public Task<Result> StoreOrUpdate(PushRegistration registration) {
            _state.DeviceToken = registration.Token;
            _state.InstallationId = registration.InstallationId;
            
            return Task.FromResult(Result.Success());
        }

        public Task<Result<PushRegistration>> Get() {
            // Get fails with NotStored unless both parts are present, so it never returns a
            // registration with only one of them.
            if (!HasStoredValue) {
                return Task.FromResult(Result<PushRegistration>.Failure(NotStored));
            }

            var token = new DeviceToken(_state.DeviceToken);
            var pushRegistration = new PushRegistration(token, _state.InstallationId);
            return Task.FromResult(Result<PushRegistration>.Success(pushRegistration));
        }

        /// <summary>
        /// Both parts are required; an installation id equal to Guid.Empty counts as absent even
        /// when a token is stored.
        /// </summary>
        public bool HasStoredValue => !string.IsNullOrEmpty(_state.DeviceToken) && !_state.InstallationId.Equals(Guid.Empty);
    }
}
