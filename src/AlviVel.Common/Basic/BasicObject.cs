/*
 * Supplies an id and created and modified timestamps for identifiable, syncable objects, and the
 * serialisation plumbing derived types extend. Each subclass reads its own values in a
 * serialisation constructor chained to the protected one here. Its GetObjectData adds its values
 * and then calls this base version, so every key ends up in one SerializationInfo.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.DataSync;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Common.Basic
{
    /// <summary>
    /// IMPORTANT: Inheriting from this class requires you to add a GetObjectData and private serialisation constructor to your class
    /// </summary>
    public abstract class BasicObject : IIdentifiable, ISyncable, ISerializable
    {
        protected BasicObject()
        {
        }

        protected BasicObject(SerializationInfo info, StreamingContext context)
        {
            // Values are looked up by key, so the read order here need not match the write order
            // in GetObjectData.
            Created = info.GetValue<ITraceableTimestamp>(nameof(Created));
            Modified = info.GetValue<ITraceableTimestamp>(nameof(Modified));
            Id = info.GetValue<Guid>(nameof(Id));
        }

        public virtual Guid Id { get; set; }

        public virtual ITraceableTimestamp Created { get; set; }

        public virtual ITraceableTimestamp Modified { get; set; }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The declared type is passed explicitly so each timestamp is recorded against the
            // interface type rather than its runtime type.
            info.AddValue(nameof(Modified), Modified, typeof(ITraceableTimestamp));
            info.AddValue(nameof(Created), Created, typeof(ITraceableTimestamp));
            info.AddValue(nameof(Id), Id, typeof(Guid));
        }
    }
}
