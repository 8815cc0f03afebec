/*
 * A non-negative weight stored in kilograms, with conversion between WeightUnits and addition and
 * subtraction. Every instance passes the negative check in the private constructor.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.UnitOfMeasure
{
    [TypeQualifierAlias("Weight")]
    public class Weight
    {
        /// <summary>
        /// This is serialised as "Kilograms", matching the JsonConstructor parameter, so JSON input
        /// is also checked.
        /// </summary>
        [JsonProperty("Kilograms")]
        private readonly double _inKilograms;

        [JsonConstructor]
        private Weight(double kilograms)
        {
            if (kilograms < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(kilograms), kilograms, "Cannot be a negative number");
            }

            _inKilograms = kilograms;
        }

        /// <summary>
        /// Copies the kilograms for subclasses without checking them again.
        /// </summary>
        protected Weight(Weight weight)
            => _inKilograms = weight._inKilograms;

        public static Weight From(WeightUnit unit, double value)
            => new Weight(unit.ToBase(value));

        public double In(WeightUnit unit) => unit.FromBase(_inKilograms);

        public static Weight operator +(Weight first, Weight second)
            => new Weight(first._inKilograms + second._inKilograms);

        /// <summary>
        /// A negative result throws, so taking 5 kg from 3 kg fails.
        /// </summary>
        public static Weight operator -(Weight first, Weight second)
            => new Weight(first._inKilograms - second._inKilograms);

        /// <summary>
        ///     For property validation and change tracking
        /// </summary>
        public override bool Equals(object obj) => obj is Weight weight && _inKilograms == weight._inKilograms;

        /// <summary>
        /// Hashes the same double that Equals compares exactly.
        /// </summary>
        public override int GetHashCode() => -1937169414 + _inKilograms.GetHashCode();
        public override string ToString() => Stringify.Class(this);
    }
}
