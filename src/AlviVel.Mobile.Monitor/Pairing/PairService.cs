/*
 * Pairs a monitor with a dog and reports the outcome as a Maybe of an error, where Nothing means
 * either success or cancellation. Pair and ForcePair share one generic pipeline and differ only in
 * the optional target address, the mapper that turns communication errors into their own error
 * type, and the Fatal value used for exceptions. PairInner gets pair info, pairs under the shared
 * cancellation token, then saves the monitor and invalidates the dog-monitor cache. Cancel swaps
 * in a new token source and cancels the old one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.Support;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Monitor.Communication;
using AlviVel.Mobile.Monitor.Pairing.PostProcessing;
using AlviVel.Mobile.Monitor.PreLoad;
using AlviVel.Mobile.Monitor.Status;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.Pairing
{
    /// <summary>
    /// The error cases ForcePair can return. Nothing, rather than a case, stands for success.
    /// </summary>
    public abstract class ForcePairError
    {
        protected ForcePairError() {}

        public class DifferentMonitor : ForcePairError
        {
            private DifferentMonitor() {}

            public static ForcePairError.DifferentMonitor Instance = new ForcePairError.DifferentMonitor();
        }

        public class Timeout : ForcePairError
        {
            private Timeout() {}

            public static ForcePairError.Timeout Instance = new ForcePairError.Timeout();
        }

        public class Fatal : ForcePairError
        {
            private Fatal() {}

            public static ForcePairError.Fatal Instance = new ForcePairError.Fatal();
        }
    }

    /// <summary>
    /// The error cases Pair can return. The AlreadyPaired cases carry the address, and for
    /// AlreadyPairedMyDog also the dog, so callers can present them.
    /// </summary>
    public abstract class PairError
    {
        protected PairError() {}

        public class AlreadyPairedOtherDog : PairError
        {
            public AlreadyPairedOtherDog(IeeeAddress ieeeAddress)
            {
                IeeeAddress = ieeeAddress;
            }

            public IeeeAddress IeeeAddress { get; }
        }

        public class AlreadyPairedMyDog : PairError
        {
            public AlreadyPairedMyDog(Common.Domain.Dog dog, IeeeAddress ieeeAddress)
            {
                Dog = dog;
                IeeeAddress = ieeeAddress;
            }

            public Common.Domain.Dog Dog { get; }
            public IeeeAddress IeeeAddress { get; }
        }

        public class Timeout : PairError
        {
            private Timeout() {}

            public static PairError.Timeout Instance = new PairError.Timeout();
        }

        public class Fatal : PairError
        {
            private Fatal() {}

            public static PairError.Fatal Instance = new PairError.Fatal();
        }
    }

    class PairService : IPairService
    {
        private readonly IPairInfoProvider _pairInfoProvider;
        private readonly IPairCommunicator _pairCommunicator;
        private readonly IMonitorSaver _monitorSaver;
        private readonly ILogger _logger;
        private readonly IDogMonitorService _dogMonitorService;

        /// <summary>
        /// One source per service instance, so Cancel stops every pairing that this instance runs;
        /// Cancel then replaces it, so a Pair or ForcePair started after Cancel runs normally.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public PairService(
            IPairInfoProvider pairInfoProvider,
            IPairCommunicator pairCommunicator,
            IMonitorSaver monitorSaver,
            ILogger logger,
            IDogMonitorService dogMonitorService)
        {
            _pairInfoProvider = pairInfoProvider;
            _pairCommunicator = pairCommunicator;
            _monitorSaver = monitorSaver;
            _logger = logger;
            _dogMonitorService = dogMonitorService;
        }

        /// <summary>
        /// Passes no target address, so the communicator is not pinned to one monitor.
        /// </summary>
        public async Task<Maybe<PairError>> Pair(IStatusUpdater statusUpdater, Common.Domain.Dog dog) =>
            await PairWithErrorHandling(statusUpdater, dog, Maybe<IeeeAddress>.Nothing, MapToPairError, PairError.Fatal.Instance);

        /// <summary>
        /// Passes the target address to the communicator; the ForcePair mapper handles a different
        /// monitor being found.
        /// </summary>
        public async Task<Maybe<ForcePairError>> ForcePair(IStatusUpdater statusUpdater, Common.Domain.Dog dog, IeeeAddress target) =>
            await PairWithErrorHandling(statusUpdater, dog, target.ToMaybe(), MapToForcePairError, ForcePairError.Fatal.Instance);

        private async Task<Maybe<TError>> PairWithErrorHandling<TError>(
            IStatusUpdater statusUpdater, Common.Domain.Dog dog, Maybe<IeeeAddress> forcePairTarget,
            Func<PairCommunicationError, Maybe<TError>> errorMapper, TError fatalError)
        {
            // The null check sits outside the try block, so this ArgumentException reaches the
            // caller instead of being turned into the Fatal error.
            if (dog == null)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create("Pairing was attempted with a null dog.")));
                throw new ArgumentException("Dog cannot be null for pairing");
            }
            try
            {
                return await PairInner(statusUpdater, dog, forcePairTarget, errorMapper);
            }
            catch (Exception exception)
            {
                // Any exception from pairing, saving, cache invalidation or the mapper is logged
                // and reported as the caller's Fatal value.
                _logger.Log(LogEntry.Error(this, LogData.Create(exception)));
                return fatalError.ToMaybe();
            }
        }

        private async Task<Maybe<TError>> PairInner<TError>(
            IStatusUpdater statusUpdater, Common.Domain.Dog dog, Maybe<IeeeAddress> forcePairTarget,
            Func<PairCommunicationError, Maybe<TError>> errorMapper)
        {
            var pairInfo = await _pairInfoProvider.ProvidePairInfo();

            // The token is read from the current source at call time. A later Cancel cancels
            // exactly this source, which stops the pairing already in progress.
            var communicationResult = await _pairCommunicator.Pair(
                _cancellationTokenSource.Token, statusUpdater, pairInfo, dog,
                forcePairTarget);

            if (communicationResult.Failed)
            {
                // The mapper may return Nothing for a cancellation, which the caller then sees the
                // same way as success.
                return errorMapper(communicationResult.ErrorOrThrow());
            }

            // FinishingUp is reported only after communication has succeeded, before the local
            // save begins.
            statusUpdater.UpdateStatus(Status.Status.FinishingUp);

            var monitor = communicationResult.ValueOrThrow();

            await _monitorSaver.SaveMonitorData(monitor, dog);

            // Runs after the save, so anything reloading from the cache sees the newly saved
            // monitor.
            await _dogMonitorService.InvalidateCache();

            return Maybe<TError>.Nothing;
        }

        private static Maybe<PairError> MapToPairError(PairCommunicationError communicationError)
        {
            switch (communicationError)
            {
                // A cancelled pairing is reported as no error.
                case PairCommunicationError.Cancelled _:
                    return Maybe<PairError>.Nothing;
                case PairCommunicationError.Timeout _:
                    return PairError.Timeout.Instance;
                case PairCommunicationError.AlreadyPairedMyDog myDog:
                    return new PairError.AlreadyPairedMyDog(myDog.Dog, myDog.IeeeAddress);
                case PairCommunicationError.AlreadyPairedOtherDog otherDog:
                    return new PairError.AlreadyPairedOtherDog(otherDog.IeeeAddress);
                default:
                    // Any other error, such as ForcePairDifferentMonitor in a normal Pair, throws
                    // here. PairWithErrorHandling then catches it and returns PairError.Fatal.
                    throw new ArgumentOutOfRangeException($"Unhandled communication error: {communicationError}");
            }
        }

        private static Maybe<ForcePairError> MapToForcePairError(PairCommunicationError communicationError)
        {
            switch (communicationError)
            {
                case PairCommunicationError.Cancelled _:
                    return Maybe<ForcePairError>.Nothing;
                case PairCommunicationError.Timeout _:
                    return ForcePairError.Timeout.Instance;
                // Only this mapper accepts a different-monitor result. AlreadyPaired errors fall
                // to the default branch and become ForcePairError.Fatal.
                case PairCommunicationError.ForcePairDifferentMonitor _:
                    return ForcePairError.DifferentMonitor.Instance;
                default:
                    throw new ArgumentOutOfRangeException($"Unhandled communication error: {communicationError}");
            }
        }

        /// <summary>
        /// Interlocked.Exchange swaps the source atomically and cancels the one that was replaced.
        /// Concurrent Cancel calls therefore each cancel a distinct source, and pairings started
        /// afterwards get a fresh, uncancelled token.
        /// </summary>
        public void Cancel() => Interlocked.Exchange(ref _cancellationTokenSource, new CancellationTokenSource()).Cancel();
    }
}
