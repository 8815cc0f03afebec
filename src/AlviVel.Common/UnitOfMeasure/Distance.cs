/*
 * A non-negative length stored in metres, with unit conversion, arithmetic and adjustment. Every
 * result is built through the private constructor, which rejects negatives.
 */
using System;
using Newtonsoft.Json;
using AlviVel.Common.DistanceCalculation;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.UnitOfMeasure
{
    [TypeQualifierAlias("Distance")]
    public class Distance
    {
        /// <summary>
        /// The value is serialised as "Metres". The JsonConstructor parameter name matches it, so
        /// deserialised values also pass the negative check.
        /// </summary>
        [JsonProperty("Metres")]
        private readonly double _inMetres;

        [JsonConstructor]
        private Distance(double metres)
        {
            if (metres < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(metres), metres, "Cannot be a negative number");
            }

            _inMetres = metres;
        }

        /// <summary>
        /// Lets subclasses copy the stored metres without repeating the check.
        /// </summary>
        protected Distance(Distance distance)
            => _inMetres = distance._inMetres;

        public static Distance From(DistanceUnit unit, double value)
            => new Distance(unit.ToBase(value));

        public double In(DistanceUnit unit) => unit.FromBase(_inMetres);

        /// <summary>
        /// Whatever adjustment.Apply returns goes through the constructor, so a negative result
        /// throws.
        /// </summary>
        public Distance Adjust(DistanceAdjustment adjustment)
            => new Distance(adjustment.Apply(this._inMetres));

        public static Distance operator +(Distance first, Distance second)
            => new Distance(first._inMetres + second._inMetres);

        /// <summary>
        /// A negative difference throws ArgumentOutOfRangeException, for example 3 m − 5 m.
        /// </summary>
        public static Distance operator -(Distance first, Distance second)
            => new Distance(first._inMetres - second._inMetres);

        /// <summary>
        /// Metre's factor is 1, so the round trip keeps the metres value: 250 m × 2 gives 500 m. A
        /// negative multiplier throws in the constructor.
        /// </summary>
        public static Distance operator *(Distance left, double right)
            => From(DistanceUnit.Metre, left.In(DistanceUnit.Metre) * right);

        public static Distance operator /(Distance first, double second)
        {
            // This compares numerically, so -0.0 also takes this path. A negative divisor gives a
            // negative result, which the constructor rejects.
            if (second.Equals(0))
            {
                throw new DivideByZeroException("Distance can't be divided by 0");
            }

            return From(DistanceUnit.Metre, first.In(DistanceUnit.Metre) / second);
        }

        /// <summary>
        ///     For property validation and change tracking
        /// </summary>
        public override bool Equals(object obj) => obj is Distance distance && this._inMetres == distance._inMetres;

        public override int GetHashCode() => -1937169414 + this._inMetres.GetHashCode();
        public override string ToString() => Stringify.Class(this);
    }
}
