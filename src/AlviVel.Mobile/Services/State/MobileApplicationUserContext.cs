/*
 * Exposes the stored user and auth ids as Maybe values, mapping Guid.Empty to Nothing. Callers
 * test for presence instead of comparing against the empty Guid themselves.
 */
using AlviVel.Common.State;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Services.State
{
    /// <inheritdoc cref="IApplicationUserContext"/>
    public class MobileApplicationUserContext : IApplicationUserContext
    {
        /// <summary>
        /// Read on each property access, so a sign-in, or a Clear on the state, shows up at once.
        /// </summary>
        private readonly IApplicationState _applicationState;

        /// <summary>
        /// See interface.
        /// </summary>
        public MobileApplicationUserContext(IApplicationState applicationState)
        {
            _applicationState = applicationState;
        }

        /// <inheritdoc cref="IApplicationUserContext.UserId"/>
        public Maybe<System.Guid> UserId => _applicationState.UserId == System.Guid.Empty ? Maybe<System.Guid>.Nothing : _applicationState.UserId.ToMaybe();

        /// <inheritdoc cref="IApplicationUserContext.AuthId"/>
        public Maybe<System.Guid> AuthId => _applicationState.AuthId == System.Guid.Empty ? Maybe<System.Guid>.Nothing : _applicationState.AuthId.ToMaybe();

    }
}
