/*
 * An identifiable object that carries traceable Created and Modified timestamps.
 */
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Timestamp;

namespace AlviVel.Common.DataSync
{
    public interface ISyncable : IIdentifiable
    {
        ITraceableTimestamp Modified { get; }
        ITraceableTimestamp Created { get; }
    }
}
