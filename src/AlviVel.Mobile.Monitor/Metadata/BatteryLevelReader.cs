/*
 * Reads a monitor's battery voltage over an open connection. For models older than V2 it returns
 * Nothing without touching the connection. From V2 on, it reads the BatteryLevel characteristic
 * and decodes it as a millivolt count.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    class BatteryLevelReader : IBatteryLevelReader
    {
        public async Task<Maybe<Voltage>> ReadBatteryLevel(
            IMonitorConnection monitorConnection, MonitorModelVersion model)
        {
            if (model < MonitorModelVersion.V2)
            {
                // V1 doesn't support battery level info - no exceptions
                return Maybe<Voltage>.Nothing;
            }

            var millivoltsBytes = await monitorConnection.Read(Characteristics.BatteryLevel);
            // Takes the first two bytes in the platform's byte order. On a little-endian device,
            // bytes 0xE8 0x0B give 3048 mV, which is 3.048 V. A reply shorter than two bytes makes
            // BitConverter throw.
            var millivolts = BitConverter.ToUInt16(millivoltsBytes, 0);
            var batteryLevel = Voltage.FromMillivolts(millivolts);
            return batteryLevel.ToMaybe();
        }
    }
}
