/*
 * Storage row for one occurrence, addressed by partition key and row key. It holds the value as a
 * string together with its user, type qualifier, property name, occurrence and action times, and a
 * deleted flag.
 */
using System;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Storage;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataSync.Storage
{
    public interface IOccurrenceEntity
    {
        string RowKey { get; set; }

        string PartitionKey { get; set; }

        Guid UserId { get; set; }

        TypeQualifier DataTypeQualifier { get; set; }

        PropertyName PropertyName { get; set; }

        string Value { get; set; }

        UtcTime OccurrenceTime { get; set; }

        UtcTime ActionTime { get; set; }

        bool Deleted { get; set; }

        /// <summary>
        /// Converts the row back to an occurrence using a qualifier-to-type lookup and a
        /// deserialiser; the result is nullable, so callers must handle null.
        /// </summary>
        IOccurrence<object>? ToOccurrence(
            IConvert<TypeQualifier, Type> typeCache, IDeserialise deserialiser);
    }
}
