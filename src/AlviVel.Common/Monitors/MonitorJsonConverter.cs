/*
 * Registers the monitor subtypes with the polymorphic converter: BluetoothMonitor as "Bluetooth"
 * and LocationMonitor as "Cellular", with UnrecognisedMonitor as the fallback.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Monitors
{
    public class MonitorJsonConverter : PolymorphicJsonConverter<Monitor>
    {
        protected override Dictionary<Type, string> TypeNames { get; } = new Dictionary<Type, string>
        {
            {typeof(BluetoothMonitor), "Bluetooth"},
            {typeof(LocationMonitor), "Cellular"}
        };

        protected override Monitor Fallback => new UnrecognisedMonitor();
    }
}
