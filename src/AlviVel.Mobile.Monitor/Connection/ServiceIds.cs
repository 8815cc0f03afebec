using System;

namespace AlviVel.Mobile.Monitor.Connection
{
    /// <summary>
    /// AlviVel is the custom service used to filter the scan; Device is the standard Bluetooth
    /// Device Information service UUID.
    /// </summary>
    internal static class ServiceIds
    {
        public static readonly Guid AlviVel = new Guid("FF4BF000-514E-4571-BCD8-61FE606A1BF3");
        public static readonly Guid Device = new Guid("0000180A-0000-1000-8000-00805F9B34FB");
    }
}
