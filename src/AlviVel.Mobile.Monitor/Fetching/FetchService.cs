/*
 * Runs a full fetch from the monitor in three stages: pre-loading the services it needs,
 * communicating with the monitor to store data for a target dog, then processing stored data for
 * all dogs. Each stage reports progress through the status updater, and stage failures are mapped
 * to FetchError variants. Any exception, including one thrown by a mapping switch for an unknown
 * error, becomes a Fatal error with an Error status. Cancel cancels the token held by fetches
 * already running on this instance and installs a fresh source for later ones.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Communication;
using AlviVel.Mobile.Monitor.PostProcessing;
using AlviVel.Mobile.Monitor.PreLoad;
using AlviVel.Mobile.Monitor.Result;
using AlviVel.Mobile.Monitor.Status;

namespace AlviVel.Mobile.Monitor.Fetching
{
    internal class FetchService : IFetchService
    {
        private readonly IFetchPreLoader _preLoader;
        private readonly IFetchCommunicator _communicator;
        private readonly IFetchDataProcessor _dataProcessor;
        private readonly ILogger _logger;
        /// <summary>
        /// One source per service instance, so Cancel stops every fetch that this instance runs;
        /// Cancel then replaces it, so a fetch started after Cancel runs normally.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public FetchService(
            IFetchPreLoader preLoader,
            IFetchCommunicator communicator,
            IFetchDataProcessor dataProcessor,
            ILogger logger)
        {
            _preLoader = preLoader;
            _communicator = communicator;
            _dataProcessor = dataProcessor;
            _logger = logger;
        }

        public async Task<MonitorResult<Id<Dog>, FetchError>> Fetch(IStatusUpdater statusUpdater, Maybe<Id<Dog>> target)
        {
            try
            {
                return await FetchInner(statusUpdater, target);
            }
            catch (Exception exception)
            {
                // Catch-all boundary: callers get a Fatal result instead of an exception, after
                // the status is set to Error and the exception is logged.
                statusUpdater.UpdateStatus(Status.Status.Error);
                _logger.Log(LogEntry.Error(this, LogData.Create(exception)));
                return FetchError.Fatal.Instance;
            }
        }

        private async Task<MonitorResult<Id<Dog>, FetchError>> FetchInner(IStatusUpdater statusUpdater, Maybe<Id<Dog>> target)
        {
            // Captured once, so a Cancel during this fetch still cancels this token even though
            // the field then points to a new source.
            CancellationToken cancellationToken = _cancellationTokenSource.Token;
            statusUpdater.UpdateStatus(Status.Status.Prefetching);
            MonitorResult<IPreLoadServices, FetchPreLoadError> preLoadServicesResult =
                await _preLoader.Load(cancellationToken);

            if (preLoadServicesResult.Failed)
            {
                FetchPreLoadError preLoadError = preLoadServicesResult.ErrorOrThrow();
                return MapPreLoadError(preLoadError);
            }

            IPreLoadServices preLoadServices = preLoadServicesResult.ValueOrThrow();

            MonitorResult<Id<Dog>, FetchCommunicationError> communicationResult =
                await _communicator.StoreFetchData(cancellationToken, preLoadServices, statusUpdater, target);

            if (communicationResult.Failed)
            {
                FetchCommunicationError communicationError = communicationResult.ErrorOrThrow();
                return MapCommunicationError(communicationError);
            }

            statusUpdater.UpdateStatus(Status.Status.Uploading);
            Id<Dog> dogId = communicationResult.ValueOrThrow();

            // Processing runs on the thread pool and takes no token, so Cancel no longer affects
            // the fetch once this stage starts. It processes pending data for every dog, not only
            // the one just fetched.
            MonitorResult processResult = await Task.Run(async () => await _dataProcessor.ProcessDataForAllDogs());

            if (processResult.Failed)
            {
                // A processing failure returns Upload instead of the dog id. The same processing
                // step can be rerun through PendingFetchDataService.Retry.
                return FetchError.Upload.Instance;
            }

            return dogId;
        }

        /// <summary>
        /// Unknown variants throw, which Fetch catches and reports as Fatal.
        /// </summary>
        private static FetchError MapPreLoadError(FetchPreLoadError preLoaderror) => preLoaderror switch
        {
            FetchPreLoadError.Cancelled => FetchError.Cancelled.Instance,
            FetchPreLoadError.Generic => FetchError.PreLoad.Instance,
            _ => throw new ArgumentOutOfRangeException($"Unhandled pre-load error {preLoaderror}")
        };

        /// <summary>
        /// Variants that carry data copy their dog id and IEEE address into the matching
        /// FetchError. Unknown variants throw and end up as Fatal through Fetch.
        /// </summary>
        private static FetchError MapCommunicationError(FetchCommunicationError communicationError) => communicationError switch
        {
            FetchCommunicationError.Cancelled => FetchError.Cancelled.Instance,
            FetchCommunicationError.Timeout => FetchError.Timeout.Instance,
            FetchCommunicationError.WrongDog wrongDog => new FetchError.WrongDog(wrongDog.DogId, wrongDog.IeeeAddress),
            FetchCommunicationError.RequiresRePair repair => new FetchError.RequiresRePair(repair.IeeeAddress),
            FetchCommunicationError.AlreadyPairedOtherDog pair => new FetchError.AlreadyPairedOtherDog(pair.IeeeAddress),
            FetchCommunicationError.UnrecognisedMonitor unknownMonitor => new FetchError.UnrecognisedMonitor(unknownMonitor.IeeeAddress),
            FetchCommunicationError.Unpaired unpaired => new FetchError.Unpaired(unpaired.IeeeAddress),
            _ => throw new ArgumentOutOfRangeException($"Unhandled communication error: {communicationError}")
        };

        public void Cancel()
        {
            // Exchange swaps in the new source atomically and returns the old one, which is then
            // cancelled. A running fetch holding the old token stops, while a fetch started
            // afterwards gets the new token.
            Interlocked.Exchange(ref _cancellationTokenSource, new CancellationTokenSource()).Cancel();
        }
    }
}
