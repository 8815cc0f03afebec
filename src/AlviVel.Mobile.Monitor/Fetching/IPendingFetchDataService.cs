/*
 * Lets callers check whether fetched data is waiting to be processed and retry processing it.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Monitor.Result;

namespace AlviVel.Mobile.Monitor.Fetching
{
    public interface IPendingFetchDataService
    {
        Task<bool> HasPendingFetchData();

        Task<MonitorResult> Retry();
    }
}
