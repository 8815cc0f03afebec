/*
 * Defines weight units as enum-like singletons, each holding a conversion factor to kilograms.
 */
using Newtonsoft.Json;
using AlviVel.Common.Enums;

namespace AlviVel.Common.UnitOfMeasure
{
    [JsonConverter(typeof(EnumLikeJsonConverter<WeightUnit>))]
    public sealed class WeightUnit : EnumLike<WeightUnit>, IUnitOfMeasure<double, double>
    {
        public static readonly WeightUnit Kilogram = new WeightUnit(1);
        public static readonly WeightUnit Pound = new WeightUnit(0.45359237);

        /// <summary>
        /// This factor is the number of kilograms in one unit. For example, ToBase turns 10 pounds
        /// into 4.5359237 kg, and FromBase turns 1 kg into about 2.2046 pounds.
        /// </summary>
        private readonly double _unitsPerKilogram;

        private WeightUnit(double unitsPerKilogram) => this._unitsPerKilogram = unitsPerKilogram;
        public double ToBase(double value) => this._unitsPerKilogram * value;
        public double FromBase(double value) => value / this._unitsPerKilogram;
    }
}
