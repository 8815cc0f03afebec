/*
 * Lets callers check for and retry processing of fetch data not yet processed, delegating both to
 * the fetch data processor.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Monitor.PostProcessing;
using AlviVel.Mobile.Monitor.Result;

namespace AlviVel.Mobile.Monitor.Fetching
{
    internal class PendingFetchDataService : IPendingFetchDataService
    {
        private readonly IFetchDataProcessor _fetchDataProcessor;

        public PendingFetchDataService(IFetchDataProcessor fetchDataProcessor)
        {
            _fetchDataProcessor = fetchDataProcessor;
        }


        public async Task<bool> HasPendingFetchData()
        {
            return await _fetchDataProcessor.HasPendingFetchData();
        }

        /// <summary>
        /// Reruns the same all-dogs processing step that a fetch ends with.
        /// </summary>
        public async Task<MonitorResult> Retry()
        {
            return await _fetchDataProcessor.ProcessDataForAllDogs();
        }
    }
}
