/*
 * Describes a monitor by model plus optional firmware and hardware strings, with a shared Unknown
 * instance for when none is known. The private constructor assigns fields without checks and
 * serves both Json.NET and that instance. The public constructor chains to it and then rejects
 * null Maybe values and the Unknown model, so an Unknown-model version comes only from the shared
 * instance or from deserialization. Equality, hashing and IsUnknown compare all three parts.
 */
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Maybe;
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Support
{
    [TypeQualifierAlias("MonitorVersion")]
    public class MonitorVersion
    {
        [JsonConstructor]
        private MonitorVersion(Maybe<string> firmware, Maybe<string> hardware, MonitorModelVersion model)
        {
            Model = model;
            _firmware = firmware;
            _hardware = hardware;
        }

        public MonitorVersion(MonitorModelVersion model, Maybe<string> firmware, Maybe<string> hardware): this(firmware, hardware, model)
        {
            // These checks run after the chained constructor has already assigned the fields,
            // because a this(...) call executes before the body.
            if (firmware == null) {
                throw new ArgumentNullException(nameof(firmware));
            }
            if (hardware == null) {
                throw new ArgumentNullException(nameof(hardware));
            }
            if (model == MonitorModelVersion.Unknown) {
                throw new ArgumentException($"Cannot create Monitor with unknown version, use {Unknown} instead.");
            };
        }

        public MonitorModelVersion Model { get; }
        public Maybe<string> Firmware => _firmware;
        public Maybe<string> Hardware => _hardware;
        public bool IsUnknown => Equals(Unknown);

        public override string ToString()
        {
            if (!IsUnknown)
            {
                return Stringify.Class(this);
            }

            // The Unknown instance prints a fixed name instead of its empty fields.
            return $"{nameof(MonitorVersion)}.Unknown";
        }

        public override bool Equals(object obj)
        {
            if (obj == null) {
                throw new ArgumentNullException(nameof(obj));
            }
            var version = obj as MonitorVersion;
            return version != null &&
                   Model == version.Model &&
                   Firmware.Equals(version.Firmware) &&
                   Hardware.Equals(version.Hardware);
        }

        public override int GetHashCode()
        {
            // This combines the three parts that Equals compares, so equal versions hash alike.
            var hashCode = -1662347233;
            hashCode = hashCode * -1521134295 + Model.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<Maybe<string>>.Default.GetHashCode(Firmware);
            hashCode = hashCode * -1521134295 + EqualityComparer<Maybe<string>>.Default.GetHashCode(Hardware);
            return hashCode;
        }

        public static MonitorVersion Unknown = new MonitorVersion(Maybe<string>.Nothing, Maybe<string>.Nothing, MonitorModelVersion.Unknown);

        private readonly Maybe<string> _firmware;
        private readonly Maybe<string> _hardware;
    }
}
