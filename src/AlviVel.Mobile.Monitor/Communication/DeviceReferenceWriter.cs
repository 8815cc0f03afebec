/*
 * Writes a monitor's device reference to the Device characteristic of an open connection. The
 * bytes come from the injected IDeviceReferenceProvider, so the write only happens if building the
 * reference succeeded.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal class DeviceReferenceWriter : IDeviceReferenceWriter
    {
        private readonly IDeviceReferenceProvider _deviceReferenceProvider;
        
        public DeviceReferenceWriter(IDeviceReferenceProvider deviceReferenceProvider)
        {
            _deviceReferenceProvider = deviceReferenceProvider;
        }

        /// <summary>
        /// Exceptions from building the reference or from the write pass straight to the caller.
        /// </summary>
        public async Task WriteDeviceReference(IMonitorConnection monitorConnection, Id<AlviVel.Common.Domain.Monitor> monitorId)
        {
            var deviceReference = _deviceReferenceProvider.CreateDeviceReference(monitorId);
            await monitorConnection.Write(Characteristics.Device, deviceReference);
        }
    }
}
