/*
 * Reports push registration as ready only when a non-empty device token and a non-empty
 * installation id are both stored.
 */
using System;

namespace AlviVel.Mobile.State
{
    public class PushRegistrationState
    {
        private readonly IApplicationState _applicationState;

        public PushRegistrationState(IApplicationState applicationState)
        {
            _applicationState = applicationState;
        }

        public bool IsReady() => !string.IsNullOrEmpty(_applicationState.DeviceToken) && !_applicationState.InstallationId.Equals(Guid.Empty);
    }
}
