/*
 * Read-only optional user and auth Guids, either of which may hold no value.
 */
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.State
{
    public interface IApplicationUserContext
    {
        Maybe<Guid> UserId { get; }
        Maybe<Guid> AuthId { get; }
    }
}
