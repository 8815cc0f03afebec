/*
 * Reads a monitor's IeeeAddress over a supplied connection; the result is not a Maybe, so a
 * missing address is not modelled.
 */
using System.Threading.Tasks;
using AlviVel.Common.Support;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    internal interface IIeeeAddressReader
    {
        Task<IeeeAddress> ReadIeeeAddress(IMonitorConnection monitorConnection);
    }
}
