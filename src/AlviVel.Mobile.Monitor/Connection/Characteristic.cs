/*
 * Builds Bluetooth characteristic identifiers from 16-bit short ids by formatting them into one of
 * two GUID templates and pairing each with the GUID of its owning service from ServiceIds.
 * Characteristics then exposes the fixed set the monitor code uses as static fields. Value
 * equality over both GUIDs lets a Characteristic serve as a dictionary or cache key.
 */
using System;

// ReSharper disable InconsistentNaming

namespace AlviVel.Mobile.Monitor.Connection
{
    internal class Characteristic
    {
        public Guid ServiceId { get; }
        public Guid Id { get; }

        private Characteristic(Guid serviceId, Guid id) {
            ServiceId = serviceId;
            Id = id;
        }

        public static Characteristic AlviVel(ushort shortId)
        {
            return FromShortId(shortId, "FF4B{0}-514E-4571-BCD8-61FE606A1BF3", ServiceIds.AlviVel);
        }

        public static Characteristic Device(ushort shortId)
        {
            return FromShortId(shortId, "0000{0}-0000-1000-8000-00805F9B34FB", ServiceIds.Device);
        }

        /// <summary>
        /// The short id becomes four upper-case, zero-padded hex digits placed at the {0} slot:
        /// Device(0x2A24) gives "2A24" and the GUID 00002A24-0000-1000-8000-00805F9B34FB, while
        /// AlviVel(0xF001) gives FF4BF001-514E-4571-BCD8-61FE606A1BF3.
        /// </summary>
        private static Characteristic FromShortId(ushort shortId, string template, Guid serviceId)
        {
            string guidInsert = shortId.ToString("X4");
            string hexString = string.Format(template, guidInsert);
            Guid characteristicId = new Guid(hexString);
            return new Characteristic(serviceId, characteristicId);
        }

        /// <summary>
        /// Two instances are equal only when both the service GUID and the characteristic GUID
        /// match, so the same short id under different services stays distinct.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj is Characteristic other
                   && ServiceId.Equals(other.ServiceId)
                   && Id.Equals(other.Id);
        }

        /// <summary>
        /// Mixes both GUID hashes so that instances equal under Equals also hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = -542380783;
            hashCode = hashCode * -1521134295 + ServiceId.GetHashCode();
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            return hashCode;
        }
    }

    internal static class Characteristics
    {
        public static readonly Characteristic Link = Characteristic.AlviVel(0xF001);

        public static readonly Characteristic Status = Characteristic.AlviVel(0xF002);

        public static readonly Characteristic Settings = Characteristic.AlviVel(0xF003);

        public static readonly Characteristic TotalStepsAndCurrentHour = Characteristic.AlviVel(0xF004);

        public static readonly Characteristic Activity = Characteristic.AlviVel(0xF005);

        /// <summary>
        /// Despite its name this one belongs to the AlviVel service and template, not to the one
        /// used by Characteristic.Device.
        /// </summary>
        public static readonly Characteristic Device = Characteristic.AlviVel(0xF006);

        public static readonly Characteristic BatteryLevel = Characteristic.AlviVel(0xF007);

        public static readonly Characteristic Steps = Characteristic.AlviVel(0xF008);

        public static readonly Characteristic ErrorLog = Characteristic.AlviVel(0xF009);

        /// <summary>
        /// These four use the standard Bluetooth base UUID template under the Device service.
        /// </summary>
        public static readonly Characteristic ModelNumberString = Characteristic.Device(0x2A24);

        public static readonly Characteristic SerialNumberString = Characteristic.Device(0x2A25);

        public static readonly Characteristic FirmwareRevisionString = Characteristic.Device(0x2A26);

        public static readonly Characteristic HardwareRevisionString = Characteristic.Device(0x2A27);
    }
}
