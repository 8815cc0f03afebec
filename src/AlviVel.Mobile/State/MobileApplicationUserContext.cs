/*
 * Exposes the stored user and auth ids as Maybe values. Guid.Empty, whether never set, cleared or
 * unparsable, becomes Nothing, and each read queries application state again.
 */
using System;
using AlviVel.Common.State;
using AlviVel.Maybe;

namespace AlviVel.Mobile.State
{
    public class MobileApplicationUserContext : IApplicationUserContext
    {
        private readonly IApplicationState _applicationState;

        public MobileApplicationUserContext(IApplicationState applicationState)
        {
            _applicationState = applicationState;
        }

        public Maybe<Guid> UserId => _applicationState.UserId == Guid.Empty ? Maybe<Guid>.Nothing : _applicationState.UserId.ToMaybe();

        public Maybe<Guid> AuthId => _applicationState.AuthId == Guid.Empty ? Maybe<Guid>.Nothing : _applicationState.AuthId.ToMaybe();
    }
}
