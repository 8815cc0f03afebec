/*
 * A record whose data is an occurrence. It is tied to a parent by id and type qualifier, names a
 * property, and holds the action time.
 */
using System;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataSync.Records
{
    public interface IOccurrenceRecord<out T> : IRecord<IOccurrence<T>>, IIdentifiable
    {
        Guid ParentId { get; }

        TypeQualifier ParentQualifier { get; }

        PropertyName PropertyName { get; }

        UtcTime ActionTime { get; }
    }
}
