/*
 * Reads the monitor's SerialNumberString characteristic and turns it into an IeeeAddress. The read
 * happens before the try block, so connection errors pass through unchanged; only a parse failure
 * is converted.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Validation;
using AlviVel.Common.Support;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    class IeeeAddressReader : IIeeeAddressReader
    {
        public async Task<IeeeAddress> ReadIeeeAddress(IMonitorConnection monitorConnection)
        {
            // turn a ValidationException for a malformed serial number string into an InvalidOperationException
            var ieeeAddressString = await monitorConnection.ReadString(Characteristics.SerialNumberString);
            try {               
                return new IeeeAddress(ieeeAddressString);
            } catch(ValidationException) {
                // The message embeds the raw string that was read, so a failed parse can be traced
                // to the exact value.
                throw new System.InvalidOperationException("Failed to parse IEEE address string '" + ieeeAddressString + "'");
            }
        }
    }
}
