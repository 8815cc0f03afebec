/*
 * Base record holding a type qualifier for its data and the owning user's id; the generic form
 * adds the data itself.
 */
using System;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.DataSync.Records
{
    public interface IRecord
    {
        TypeQualifier DataQualifier { get; }
        Guid UserId { get; }
    }

    public interface IRecord<out T> : IRecord
    {
        T Data { get; }
    }
}
