/*
 * Immutable battery snapshot that Newtonsoft.Json rebuilds through the annotated constructor; both
 * values are kept as given, with no range check on the level.
 */
using Newtonsoft.Json;

namespace AlviVel.Common.Location
{
    public class BatteryInfo
    {
        [JsonConstructor]
        public BatteryInfo(bool isCharging, double batteryLevelFraction)
        {
            IsCharging = isCharging;
            BatteryLevelFraction = batteryLevelFraction;
        }

        public bool IsCharging { get; }
        public double BatteryLevelFraction { get; }
    }
}
