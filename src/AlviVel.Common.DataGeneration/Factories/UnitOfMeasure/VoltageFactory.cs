/*
 * Gives a fixed battery voltage of 3210 millivolts, that is 3.21 volts.
 */
using AlviVel.Common.UnitOfMeasure;

namespace AlviVel.Common.DataGeneration.Factories.UnitOfMeasure
{
    public static class VoltageFactory
    {
        public static Voltage StandardFullMonitorBattery => Voltage.FromMillivolts(3210);
    }
}
