/*
 * Reloads dog data through the dog facade and, when asked, starts a forced SDK synchronisation of
 * dogs whose completion callback only logs. The work runs as one action passed to
 * TriggerIfNoneWaiting on a static ActionLock shared by all instances. An exception from the
 * facade or from starting the sync is logged as an error and not rethrown, so the returned task
 * completes normally.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Client.Interrupts;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Marshalling;
using AlviVel.Mobile.UI.Services.Interrupter;
using AlviVel.Sdk;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.Refresh
{
    public class RefreshDogService : IRefreshDogService
    {
        /// <summary>
        /// Static, so one lock covers refreshes from every RefreshDogService instance, not just
        /// this one.
        /// </summary>
        private static readonly ActionLock ActionLock = new ActionLock();
        
        private readonly LegacyMapper _legacyMapper;
        private readonly IMap _mapper;
        private readonly ILogger _logger;
        private readonly IValvoLiodk _sdk;
        private readonly IDogFacade _dogFacade;
        private readonly IDogChangeActionMarshaller _dogChangeMarshaller;

        public RefreshDogService(
            IValvoLiodk sdk,
            IDogFacade dogFacade,
            IMap mapper,
            ITimeNow timeNow,
            ILogger logger,
            IDogChangeActionMarshaller dogChangeMarshaller)
        {
            _sdk = sdk;
            _dogFacade = dogFacade;
            _mapper = mapper;
            _logger = logger;
            _legacyMapper = new LegacyMapper(timeNow);
            _dogChangeMarshaller = dogChangeMarshaller;
        }

        public async Task Refresh(bool syncOccurrences = false)
        {
            // The reload and the optional sync run together as a single action under the shared
            // lock; how overlapping calls are handled is decided by TriggerIfNoneWaiting.
            await ActionLock.TriggerIfNoneWaiting(
                async () =>
                {
                    try
                    {
                        // Awaited before the sync starts, so if Get throws, the sync step is never
                        // reached.
                        await _dogFacade.Get();

                        if (syncOccurrences)
                        {
                            // The interrupt source carries Nothing for the dog id, so it is not
                            // tied to a particular dog; it is handed to the sync wrapped as a
                            // Maybe.
                            IDogChangingSourceOfInterrupt sourceOfInterrupt = new DogChangingSourceOfInterrupt(this, Maybe<Id<Dog>>.Nothing, _dogChangeMarshaller);
                            await _sdk.DataSync
                                .StartForcedSyncronisationOfDogs(Callback,
                                    sourceOfInterrupt.ToMaybe());
                        }
                    }
                    catch(Exception ex)
                    {
                        // Logged and swallowed, so a failed refresh never surfaces to the caller.
                        _logger.Log(LogEntry.Error(this, LogData.Create(ex)));
                    }
                });
    }

        /// <summary>
        /// Completion callback for the forced sync; it writes a debug entry with the result and
        /// does nothing else.
        /// </summary>
        private void Callback(IAsyncResult asyncResult)
        {
            _logger.Log(LogEntry.Debug(this, LogData.Create("Background sync of occurrence after refresh completed.", asyncResult)));
        }
    }
}
