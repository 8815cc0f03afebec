/*
 * Domain object holding only an id and creation and modification timestamps, which it passes to
 * DomainObject; a null created or modified timestamp throws ArgumentNullException.
 */
using System;
using NullGuard;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;

namespace AlviVel.Common.Domain.Affiliations
{
    public class Affiliates : DomainObject
    {
        public Affiliates(
            Guid id,
            ITraceableTimestamp created,
            ITraceableTimestamp modified) : base(id, created, modified)
        {
            if (created == null) throw new ArgumentNullException(nameof(created));
            if (modified == null) throw new ArgumentNullException(nameof(modified));
        }
    }
}
