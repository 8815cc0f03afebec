/*
 * Runs the fetch pre-load by calling the fetch API's PreLoad, then builds a monitor cache from the
 * returned monitors and a server-time provider from the returned current server time, and hands
 * both back as PreLoadServices. Cancellation and a failed API call are not thrown as exceptions.
 * They come back as FetchPreLoadError values inside a failed MonitorResult, while the services
 * object becomes a successful one.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Fetch;
using AlviVel.Mobile.Monitor.PreLoad.ServerTime;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Sdk.Extensions;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class FetchPreLoader : IFetchPreLoader
    {
        private readonly IFetchDataApi _fetchApi;
        private readonly IServerTimeNowProvider _serverTimeNowProvider;
        private readonly IMonitorCacheCreator _monitorCacheCreator;

        public FetchPreLoader(
            IFetchDataApi fetchApi,
            IServerTimeNowProvider serverTimeNowProvider,
            IMonitorCacheCreator monitorCacheCreator)
        {
            _fetchApi = fetchApi;
            _serverTimeNowProvider = serverTimeNowProvider;
            _monitorCacheCreator = monitorCacheCreator;
        }

        public async Task<MonitorResult<IPreLoadServices, FetchPreLoadError>>
            Load(CancellationToken cancellationToken)
        {
            var maybeResult = await _fetchApi.PreLoad()
                .ReturnOnCancellation(cancellationToken);

            // An empty Maybe from ReturnOnCancellation is reported as Cancelled; nothing after
            // this runs, so no cache is created.
            if (!maybeResult.HasValue)
            {
                return FetchPreLoadError.Cancelled;
            }

            var result = maybeResult.Value;

            if (result.Failed)
            {
                return FetchPreLoadError.Generic;
            }

            // Data is read only after the Failed check above, which turns any failed call into
            // Generic.
            var dto = result.Data.Value;

            var cache = await _monitorCacheCreator.Create(dto.Monitors);

            var serverTimeNow = _serverTimeNowProvider.Provide(dto.CurrentServerTime);

            return new PreLoadServices(cache, serverTimeNow);
        }
    }
}
