/*
 * Builds the byte sequence that identifies a monitor to a device: the UTF-8 bytes of a fixed
 * prefix followed by the monitor's GUID. Any failure is logged with the monitor id and then
 * rethrown.
 */
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using System;
using System.Linq;
using System.Text;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal class DeviceReferenceProvider : IDeviceReferenceProvider
    {
        private const string DefaultV2DevicePrefix = "#V2";

        private readonly ILogger _logger;

        public DeviceReferenceProvider(ILogger logger)
        {
            _logger = logger;
        }

        public byte[] CreateDeviceReference(Id<AlviVel.Common.Domain.Monitor> monitorId)
        {
            try
            {
                // "#V2" gives 3 bytes and Guid.ToByteArray gives 16, so the result is always 19
                // bytes. The GUID bytes use .NET's mixed-endian layout, not the textual order.
                return Encoding.UTF8.GetBytes(DefaultV2DevicePrefix)
                    .Concat(monitorId.AsGuid.ToByteArray())
                    .ToArray();
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, $"Failed to create device reference for {monitorId}")));
                throw;
            }
        }
    }
}
