/*
 * Decides whether the current user may upload by combining the foreground flag with the stored
 * identity. Each read goes back to both injected sources.
 */
using System;

namespace AlviVel.Mobile.State
{
    public class AlviVelApplicationLifecycle : IAlviVelApplicationLifecycle
    {
        private readonly IApplicationState _applicationState;
        private readonly IApplicationLifecycle _applicationLifecycle;

        public AlviVelApplicationLifecycle(IApplicationState applicationState, IApplicationLifecycle applicationLifecycle)
        {
            _applicationState = applicationState;
            _applicationLifecycle = applicationLifecycle;
        }

        /// <summary>
        /// All three conditions must hold, so while the app is asleep the answer is false even for
        /// a signed-in user.
        /// </summary>
        public bool CurrentUserCanUpload => _applicationLifecycle.Foregrounded &&
                                            _applicationState.HasUserId &&
                                            _applicationState.AuthId != default(Guid);
    }
}
