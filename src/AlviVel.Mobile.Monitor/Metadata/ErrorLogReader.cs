/*
 * Reads the error log of V3 and later monitors, but only when the given status byte equals
 * NewEntryInLog. After reading, it writes Acknowledge back to the ErrorLog characteristic. Older
 * models and any other status return an empty array without reading.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Enums;
using AlviVel.Mobile.Monitor.Communication;
using AlviVel.Mobile.Monitor.Connection;

namespace AlviVel.Mobile.Monitor.Metadata
{
    class ErrorLogReader : IErrorLogReader
    {
        public async Task<byte[]> ReadErrorLogIfV3AndAbove(byte status, MonitorModelVersion model, IMonitorConnection monitorConnection)
        {
            if (model >= MonitorModelVersion.V3)
            {
                // Enum.ToObject does not validate the byte, so a value with no named member still
                // converts. It then simply fails the comparison below.
                var monitorStatus = (V3MonitorStatus) System.Enum.ToObject(typeof(V3MonitorStatus), status);
                if (monitorStatus == V3MonitorStatus.NewEntryInLog)
                {
                    var errorLog = await monitorConnection.Read(Characteristics.ErrorLog);
                    // The acknowledgement is written only after the read completes, so the log
                    // content is already in hand when it is sent.
                    await monitorConnection.WriteSingle(Characteristics.ErrorLog, CommunicationConstants.Acknowledge);
                    return errorLog;
                }
            }

            return new byte[0];
        }
    }
}
