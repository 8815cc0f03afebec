/*
 * Collects a charging flag and a battery level for a BatteryInfo and passes both to its
 * constructor when Build is called; unset values stay false and 0.0.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Location;

namespace AlviVel.Common.DataGeneration.Builders.Location
{
    public class BatteryInfoBuilder : IBuilder<BatteryInfo>
    {
        private bool _isCharging;
        private double _batteryLevelFraction;

        public BatteryInfoBuilder WithIsCharging(bool isCharging)
        {
            _isCharging = isCharging;
            return this;
        }

        /// <summary>
        /// Stored as given, with no range check in this builder.
        /// </summary>
        public BatteryInfoBuilder WithBatteryLevelFraction(double batteryLevelFraction)
        {
            _batteryLevelFraction = batteryLevelFraction;
            return this;
        }

        public BatteryInfo Build()
        {
            return new BatteryInfo(_isCharging, _batteryLevelFraction);
        }
    }
}
