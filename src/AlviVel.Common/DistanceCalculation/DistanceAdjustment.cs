/*
 * Represents a distance adjustment as one multiplier. Increase and Decrease turn a whole
 * percentage into 1 plus or minus that fraction, Apply scales a value by it, and Percentage and
 * IsIncrease read the size and direction back.
 */
using System;
using Newtonsoft.Json;
using NullGuard;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.DistanceCalculation
{
    [TypeQualifierAlias("DistanceAdjustment")]
    public class DistanceAdjustment
    {
        /// <summary>
        /// A multiplier of 1, so Apply returns its input unchanged and IsIncrease is true.
        /// </summary>
        public static readonly DistanceAdjustment None = new DistanceAdjustment(1);

        [JsonProperty("Multiplier")] private readonly double _multiplier;

        [NotNull]
        public static DistanceAdjustment Increase(int percentage)
        {
            // Dividing by 100d keeps the fraction, so 15 gives 0.15 and a multiplier of 1.15.
            var percentageAsDecimal = percentage / 100d;
            return new DistanceAdjustment(1.0 + percentageAsDecimal);
        }

        [NotNull]
        public static DistanceAdjustment Decrease(int percentage)
        {
            var percentageAsDecimal = percentage / 100d;
            return new DistanceAdjustment(1.0 - percentageAsDecimal);
        }

        [JsonConstructor]
        private DistanceAdjustment(double multiplier)
        {
            _multiplier = multiplier;
        }

        /// <summary>
        /// Decrease(10) stores 0.9, (0.9 - 1) * 100 rounds to -10, and the absolute value gives 10.
        /// </summary>
        [JsonIgnore]
        public int Percentage => Math.Abs((int)Math.Round((_multiplier - 1)*100));

        [JsonIgnore]
        public bool IsIncrease => _multiplier >= 1;

        public double Apply(double adjustable)
        {
            return _multiplier*adjustable;
        }

        public override bool Equals([AllowNull] object obj)
        {
            var other = obj as DistanceAdjustment;
            return other != null && _multiplier == other._multiplier;
        }

        public override int GetHashCode()
        {
            return 1554670393 + _multiplier.GetHashCode();
        }
    }
}
