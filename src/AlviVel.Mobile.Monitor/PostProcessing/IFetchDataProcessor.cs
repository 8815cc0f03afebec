/*
 * Processes the stored fetch data for all dogs in one call and reports whether unprocessed fetch
 * data remains.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Monitor.Result;

namespace AlviVel.Mobile.Monitor.PostProcessing
{
    public interface IFetchDataProcessor
    {
        Task<MonitorResult> ProcessDataForAllDogs();

        Task<bool> HasPendingFetchData();
    }
}
