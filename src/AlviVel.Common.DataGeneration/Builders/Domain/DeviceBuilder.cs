/*
 * Builds a Device that links its own id to a user id, together with two timestamps and a
 * DeviceRuntimeSettings value. Each With call sets one field and returns the builder. Build passes
 * the five fields to the Device constructor, and any unset field is passed at its type's default.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Settings;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;

namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class DeviceBuilder : IBuilder<Device>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private Guid _userId;
        private DeviceRuntimeSettings _deviceRuntimeSettings;

        public DeviceBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public DeviceBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public DeviceBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public DeviceBuilder WithUserId(Guid userId)
        {
            _userId = userId;
            return this;
        }

        public DeviceBuilder WithDeviceRuntimeSettings(DeviceRuntimeSettings deviceRuntimeSettings)
        {
            _deviceRuntimeSettings = deviceRuntimeSettings;
            return this;
        }

        public Device Build() 
        {
            // Both ids are Guids, so passing them in the wrong order would still compile; here the
            // device id comes first and the user id fourth.
            return new Device(_id, _created, _modified, _userId, _deviceRuntimeSettings);
        }
    }
}
