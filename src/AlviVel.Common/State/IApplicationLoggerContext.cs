/*
 * User context with an added optional dog Guid that can be set.
 */
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.State
{
    public interface IApplicationLoggerContext : IApplicationUserContext
    {
        Maybe<Guid> DogId { get; set; }
    }
}
