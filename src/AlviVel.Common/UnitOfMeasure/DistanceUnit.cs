/*
 * Defines distance units as enum-like singletons, each holding a conversion factor to metres. The
 * units serialise through EnumLikeJsonConverter.
 */
using Newtonsoft.Json;
using AlviVel.Common.Enums;

namespace AlviVel.Common.UnitOfMeasure
{
    [JsonConverter(typeof(EnumLikeJsonConverter<DistanceUnit>))]
    public sealed class DistanceUnit : EnumLike<DistanceUnit>, IUnitOfMeasure<double, double>
    {
        public static readonly DistanceUnit Metre = new DistanceUnit(1);
        public static readonly DistanceUnit Kilometre = new DistanceUnit(1000);
        public static readonly DistanceUnit Mile = new DistanceUnit(1609.344);

        /// <summary>
        /// ToBase multiplies by this factor, so it is the number of metres in one unit. For
        /// example, 2 miles becomes 2 × 1609.344 = 3218.688 metres, and FromBase divides that back.
        /// </summary>
        private readonly double _unitsPerMetre;

        private DistanceUnit(double unitsPerMetre)
        {
            this._unitsPerMetre = unitsPerMetre;
        }

        public double ToBase(double value) => this._unitsPerMetre * value;
        public double FromBase(double value) => value / this._unitsPerMetre;
    }
}
