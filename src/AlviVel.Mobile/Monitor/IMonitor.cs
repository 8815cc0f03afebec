/*
 * Device operations: syncing, and pairing or re-pairing with a dog, each returning its own result
 * type asynchronously.
 */
using AlviVel.Mobile.Models;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor
{
    public interface IMonitor
    {
        Task<MonitorSyncResult> Sync();

        Task<MonitorPairResult> Pair(Dog dog);

        Task<MonitorPairResult> RePair(Dog dog);
    }
}
