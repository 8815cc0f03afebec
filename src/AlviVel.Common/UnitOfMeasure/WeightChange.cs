/*
 * A change in weight stored in kilograms. It has no sign check, so unlike Weight it can hold a
 * loss.
 */
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.UnitOfMeasure
{
    public class WeightChange
    {
        private readonly double _inKilograms;

        /// <summary>
        /// Negative values are accepted here. For example, WeightChange.From(WeightUnit.Kilogram,
        /// -1.5) stores -1.5 kg.
        /// </summary>
        private WeightChange(double kilograms) => this._inKilograms = kilograms;
        public static WeightChange From(WeightUnit unit, double value) => new WeightChange(unit.ToBase(value));
        /// <summary>
        /// The conversion divides by the unit's factor, so -1.5 kg in pounds is about -3.31.
        /// </summary>
        public double In(WeightUnit unit) => unit.FromBase(this._inKilograms);

        /// <summary>
        ///     For property validation and change tracking
        /// </summary>
        public override bool Equals(object obj) =>
            obj is WeightChange weight && this._inKilograms == weight._inKilograms;

        public override int GetHashCode() => -1937169414 + this._inKilograms.GetHashCode();
        public override string ToString() => Stringify.Class(this);
    }
}
