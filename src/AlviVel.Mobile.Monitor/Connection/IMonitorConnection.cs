/*
 * Reads and writes bytes by Characteristic on an open monitor link and closes that link; none of
 * these calls takes a cancellation token.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Connection
{
    internal interface IMonitorConnection
    {
        Task<byte[]> Read(Characteristic characteristic);
        Task Write(Characteristic characteristic, byte[] data);
        Task Disconnect();
    }
}
