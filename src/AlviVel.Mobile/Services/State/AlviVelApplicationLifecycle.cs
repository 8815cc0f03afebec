/*
 * Decides whether the current user may upload by combining the foreground flag from the lifecycle
 * with the user and auth ids held in application state. The answer is worked out again on every
 * read and is never cached.
 */
namespace AlviVel.Mobile.Services.State
{
    /// <inheritdoc cref="IAlviVelApplicationLifecycle"/>
    public class AlviVelApplicationLifecycle : IAlviVelApplicationLifecycle
    {
        private readonly IApplicationState _applicationState;

        /// <summary>
        /// Supplies the Foregrounded flag. Uploads are refused while the app is asleep, even for a
        /// signed-in user.
        /// </summary>
        private readonly IApplicationLifecycle _applicationLifecycle;

        /// <summary>
        /// See interface.
        /// </summary>
        public AlviVelApplicationLifecycle(IApplicationState applicationState, IApplicationLifecycle applicationLifecycle)
        {
            _applicationState = applicationState;
            _applicationLifecycle = applicationLifecycle;
        }

        /// <summary>
        /// See interface.
        /// </summary>
        public bool CurrentUserCanUpload => _applicationLifecycle.Foregrounded && _applicationState.HasUserId && _applicationState.AuthId != default(System.Guid);
    }
}
