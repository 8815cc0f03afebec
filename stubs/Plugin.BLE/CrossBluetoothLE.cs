// Stand-in for the Plugin.BLE package: the entry point, whose adapter finds one simulated AlviVel monitor.
using System;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Simulation;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new SimulatedBluetoothLE();

        /// <summary>
        /// For tests only: the clock by which the simulated monitor counts its ten-minute stamps
        /// of activity since it was linked. Defaults to the system clock (UTC); a test may move it
        /// on so that a fetch finds recorded data.
        /// </summary>
        public static Func<DateTime> SimulatedUtcNow { get; set; } = () => DateTime.UtcNow;

        /// <summary>
        /// The battery voltage, in millivolts, the simulated monitor reports (3000 by default, a full
        /// battery); the headless host's battery command lowers it to have a fetch find a low battery.
        /// </summary>
        public static ushort SimulatedBatteryMillivolts { get; set; } = 3000;
    }
}
