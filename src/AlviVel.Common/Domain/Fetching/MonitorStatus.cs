/*
 * Holds a monitor's model version and a single status byte, and reports whether any status bit is
 * set. Equality and hashing use both the model and the byte. Two private flag enums list named bit
 * values for two models.
 */
using System;
using Newtonsoft.Json;
using NullGuard;
using AlviVel.Common.Legacy;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Enums;

namespace AlviVel.Common.Domain.Fetching
{
    public class MonitorStatus
    {
        [JsonProperty("Model")] private readonly MonitorModelVersion _model;
        [JsonProperty("Flags")] private readonly byte _flags;

        public MonitorStatus(
            MonitorModelVersion model, 
            byte flags)
        {
            _model = model;
            _flags = flags;
        }

        [NotNull]
        public static MonitorStatus FromCharacteristicValue(
            MonitorModelVersion version, byte[] characteristicValue)
        {
            if (characteristicValue == null) throw new ArgumentNullException(nameof(characteristicValue));
            // Anything other than exactly one byte, including an empty array, is rejected because
            // the whole status is that single byte.
            if (characteristicValue.Length != 1) 
                throw new ArgumentException("Incorrect length of characteristic.", nameof(characteristicValue));
            
            return new MonitorStatus(
                version,
                characteristicValue[0]);
        }

        /// <summary>
        /// Convert.ToBoolean on a byte is true for any non-zero value, so any single set bit
        /// reports an error.
        /// </summary>
        [JsonIgnore]
        public bool HasError => Convert.ToBoolean(_flags);

        protected bool Equals(MonitorStatus other)
        {
            return _model == other._model && _flags == other._flags;
        }

        public override bool Equals([AllowNull] object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact runtime type keeps a derived instance from comparing equal to a
            // base one.
            if (obj.GetType() != GetType()) return false;
            return Equals((MonitorStatus) obj);
        }

        public override int GetHashCode()
        {
            // Multiplying the model by 397 before the XOR spreads it away from the flag bits, and
            // unchecked lets the product wrap instead of throwing.
            unchecked
            {
                return ((int) _model*397) ^ _flags.GetHashCode();
            }
        }

        [Flags]
        private enum PP02StatusFlags
        {
            AccelerometerWriteError = 1,
            AccelerometerReadError = 2,
            FifoReadError = 4,
            FifoOverflowError = 8,
            CrystalError = 16,
            AccelerometerInterruptError = 32,
            AccelerometerZeroDataError = 64
        }

        [Flags]
        private enum PP03StatusFlags
        {
            NewEntryInLog = 1,
            SelfTestCrystalFailure = 2,
            SelfTestLedFailure = 4,
            SelfTestAccelerometerFailure = 8
        }
    }
}
