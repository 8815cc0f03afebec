/*
 * Keeps one dog's live location subscription on a SignalR hub. It forwards hub pushes for that dog
 * to the GPS observers and resets the connection when expected updates stop arriving. Subscribe
 * and SubscribeWithForcedRetry record the dog in _lastSubscribedDog and invoke
 * "subscribeToChanges". The "subscriptionAcknowledged" and "monitorChanged" handlers hand updates
 * for that dog to the observable on a background task and refresh the expected next-contact time.
 * Once armed, a timer compares the current time with that expected time and, when the message is
 * late, fetches the monitor fresh and may close and resubscribe. A hub reconnect resubscribes the
 * last dog, and an Offline lifecycle message unsubscribes everything and stops the hub.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Async;
using AlviVel.Common.Error;
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Location.AppService.DataTransfer;
using AlviVel.Location.AppService.DataTransfer.Dtos;
using AlviVel.Location.AppService.DataTransfer.RealTime.Dto.Grouping;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using Timer = System.Timers.Timer;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public class SignalRLocationSubscriber : ILocationSubscriber
    {
        /// <summary>
        /// Checking-timer period used while the latest update reports lost contact.
        /// </summary>
        private static readonly TimePeriod LostContactInterval = TimePeriod.FromMinutes(1);
        /// <summary>
        /// Checking-timer period used while contact is current.
        /// </summary>
        private static readonly TimePeriod RecentContactCheckingInterval = TimePeriod.FromSeconds(5);
        /// <summary>
        /// How late the expected message must be before the timer acts. For an expected time T, a
        /// check at T+12 s acts because 12 s &gt; 10 s, while a check at T+8 s or before T does
        /// nothing.
        /// </summary>
        private static readonly TimePeriod RetryAt = TimePeriod.FromSeconds(10);
        
        private readonly ILocationSignalRHubProxy _locationSignalRHubProxy;
        private readonly IApplicationState _applicationState;
        private readonly ILogger _logger;
        private readonly IDogMonitorService _dogMonitorService;
        private readonly IAlviVelGpsObservable _alviVelGpsObservable;
        private readonly ITimeNow _timeNow;
        /// <summary>
        /// Both sources are replaced on each subscribe or unsubscribe call, and an Offline
        /// lifecycle message cancels whichever ones are current.
        /// </summary>
        private CancellationTokenSource _subscribeCancellationTokenSource;
        private CancellationTokenSource _unsubscribeCancellationTokenSource;
        
        /// <summary>
        /// The dog that hub pushes, reconnects and timer checks act for. It is set before the
        /// subscribe invoke and is cleared only when UnsubscribeInner runs to its end without
        /// throwing.
        /// </summary>
        private Maybe<Guid> _lastSubscribedDog = Maybe<Guid>.Nothing;
        
        private readonly BypassLock _connectionStatusCheckingBypassLock = new BypassLock();
        
        /// <summary>
        /// Time the next hub message is due. It stays Nothing until SubscribeWithForcedRetry or an
        /// update with contact timings sets it, which keeps the timer check idle.
        /// </summary>
        private Maybe<UtcTime> _nextMessageExpectedAtMaybe = Maybe<UtcTime>.Nothing;
        
        private readonly Timer _connectionStatusCheckingTimer = new Timer();
        
        public SignalRLocationSubscriber(
            ILocationSignalRHubProxy locationSignalRHubProxy,
            IApplicationState applicationState,
            ILogger logger,
            IMessenger messenger,
            IDogMonitorService dogMonitorService,
            IAlviVelGpsObservable alviVelGpsObservable,
            ITimeNow timeNow)
        {
            _locationSignalRHubProxy = locationSignalRHubProxy;
            _applicationState = applicationState;
            _logger = logger;
            _dogMonitorService = dogMonitorService;
            _alviVelGpsObservable = alviVelGpsObservable;
            _timeNow = timeNow;

            // Hub handlers are registered once per instance, before any subscribe, so pushes can
            // arrive at any time and are filtered by IsForActiveDog.
            RegisterSubscriptionAcknowledgementChanges();
            RegisterLocationMonitorChanges();
            
            messenger.Subscribe<AppLifecycleMessage>(this, HandleLifecycleMessage);
            
            _locationSignalRHubProxy.OnReconnected += HubReconnected;
            _locationSignalRHubProxy.OnConnectionStateChanged += ClientConnectionStateChanged;
        }

        public event EventHandler<ConnectionStateChangedEventArgs> OnConnectionStateChanged;

        /// <summary>
        /// Re-raises the hub's state change with this subscriber as sender, reading the hub's state
        /// at the moment of raising.
        /// </summary>
        private void ClientConnectionStateChanged(object sender, EventArgs e) =>
            OnConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState));

        /// <summary>
        /// Resubscribes the last dog without registering an observer, because existing observers
        /// stay registered. It does nothing when no dog is subscribed.
        /// </summary>
        private async void HubReconnected(object sender, EventArgs e) =>
            await _lastSubscribedDog.Do(async lastSubscribedDog =>
                await SubscribeInner(lastSubscribedDog, Maybe<IAlviVelGpsObserver>.Nothing));

        /// <summary>
        /// Only Offline acts. Cancelling both sources first aborts any subscribe or unsubscribe
        /// invoke still waiting on the hub. UnsubscribeInner then creates a fresh source, so its
        /// own invoke is not already cancelled, and passing Nothing removes every observer before
        /// the hub is stopped.
        /// </summary>
        private async void HandleLifecycleMessage(object sender, AppLifecycleMessage message)
        {
            if (message.Result == AppLifecycleMessage.Status.Offline)
            {
                _unsubscribeCancellationTokenSource?.Cancel();
                _subscribeCancellationTokenSource?.Cancel();
                
                await UnsubscribeInner(Maybe<IAlviVelGpsObserver>.Nothing);
                await CloseConnection();
            }
        }

        private void RegisterSubscriptionAcknowledgementChanges() =>
            _locationSignalRHubProxy.On("subscriptionAcknowledged", (LiveMonitorUpdate liveMonitorUpdate) =>
                UpdateObserversOfAcknowledgement(liveMonitorUpdate));

        /// <summary>
        /// Acknowledgements for any other dog are dropped. For the active dog, the timer period and
        /// expected time are updated before observers are notified.
        /// </summary>
        private async void UpdateObserversOfAcknowledgement(LiveMonitorUpdate liveMonitorUpdate)
        {
            if (IsForActiveDog(liveMonitorUpdate))
                await new BackgroundTasks(_logger).StartInBackground(async () =>
                {
                    SetForcedRetryValues(liveMonitorUpdate);
                    await _alviVelGpsObservable.NotifyObserversOfSubscriptionAcknowledgement(liveMonitorUpdate);
                }, nameof(UpdateObserversOfAcknowledgement));
        }

        private void RegisterLocationMonitorChanges() =>
            _locationSignalRHubProxy.On("monitorChanged", (LiveMonitorUpdate liveMonitorUpdate) =>
                UpdateObserversOfLiveUpdate(liveMonitorUpdate));

        /// <summary>
        /// Handled like acknowledgements, but the dog monitor cache is also invalidated before
        /// observers are notified.
        /// </summary>
        private async void UpdateObserversOfLiveUpdate(LiveMonitorUpdate liveMonitorUpdate)
        {
            if (IsForActiveDog(liveMonitorUpdate))
                await new BackgroundTasks(_logger).StartInBackground(async () =>
                {
                    SetForcedRetryValues(liveMonitorUpdate);
                    await _dogMonitorService.InvalidateCache();
                    await _alviVelGpsObservable.NotifyObserversOfLiveUpdate(liveMonitorUpdate);
                }, nameof(UpdateObserversOfLiveUpdate));
        }

        /// <summary>
        /// Returns false while no dog is subscribed, so every push is ignored between an
        /// unsubscribe and the next subscribe.
        /// </summary>
        private bool IsForActiveDog(LiveMonitorUpdate liveMonitorUpdate) =>
            _lastSubscribedDog.HasValue && _lastSubscribedDog.Value == liveMonitorUpdate.DogId;

        public async Task<Result> Subscribe(Guid dogId, IAlviVelGpsObserver observer) =>
            await SubscribeInner(dogId, observer.ToMaybe<IAlviVelGpsObserver>());

        /// <summary>
        /// The dog is recorded before the invoke, so pushes arriving during the call already pass
        /// IsForActiveDog. A true invoke gives success and a false one gives
        /// SignalRHubNotConnected. A cancellation or any other exception is logged and gives
        /// FailedToConnectToPublisher. On failure the dog and observer stay recorded.
        /// </summary>
        private async Task<Result> SubscribeInner(
            Guid dogId, Maybe<IAlviVelGpsObserver> observer)
        {
            try
            {
                _lastSubscribedDog = dogId.ToMaybe();
                _subscribeCancellationTokenSource = new CancellationTokenSource();

                if (observer.IsSomething()) _alviVelGpsObservable.RegisterObserver(observer.Value);

                var success = await _locationSignalRHubProxy.Invoke<SubscriptionRequest>(
                    "subscribeToChanges",
                    new SubscriptionRequest
                    {
                        UserId = _applicationState.UserId,
                        DogId = dogId,
                    }, _subscribeCancellationTokenSource.Token);

                return success
                    ? Result.Success()
                    : Result.Failure(E.Define(
                        nameof(ILocationSignalRHubProxy.ErrorCode.SignalRHubNotConnected),
                        $"SignalR hub not currently connected"));
            }
            catch (OperationCanceledException operationCanceledException)
            {
                _logger.Log(LogEntry.Info(this, LogData.Create(operationCanceledException,
                    $"Invoke operation cancelled", _lastSubscribedDog)));
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, $"Failed to Subscribe dog in SignalR")));
            }
            
            return Result.Failure(
                E.Define(nameof(ILocationSignalRHubProxy.ErrorCode.FailedToConnectToPublisher),
                    $"Failed to Subscribe dog in SignalR"));
        }

        public async Task Unsubscribe(IAlviVelGpsObserver observer) =>
            await UnsubscribeInner(observer.ToMaybe<IAlviVelGpsObserver>());

        /// <summary>
        /// Order matters because the hub request reads _lastSubscribedDog, so the dog is cleared
        /// only after the request. If the invoke throws or is cancelled, the timer keeps running
        /// and the dog stays set.
        /// </summary>
        private async Task UnsubscribeInner(Maybe<IAlviVelGpsObserver> observer)
        {
            try
            {
                _unsubscribeCancellationTokenSource = new CancellationTokenSource();

                await InvokeUnsubscribeActionOnHub();

                CancelTimer();

                RemoveObservers(observer);

                _lastSubscribedDog = Maybe<Guid>.Nothing;
            }
            catch (OperationCanceledException operationCanceledException)
            {
                _logger.Log(LogEntry.Info(this, LogData.Create(operationCanceledException,
                    $"Invoke operation cancelled", _lastSubscribedDog)));
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, $"Failed to unsubscribe dog in SignalR")));
            }
        }

        /// <summary>
        /// Does nothing when no dog is subscribed.
        /// </summary>
        private async Task InvokeUnsubscribeActionOnHub() =>
            await _lastSubscribedDog.Do(async dogId =>
                await _locationSignalRHubProxy.Invoke<UnsubscribeRequest>(
                    "unsubscribeFromChanges",
                    new UnsubscribeRequest
                    {
                        UserId = _applicationState.UserId,
                        DogId = dogId
                    }, _unsubscribeCancellationTokenSource.Token));

        /// <summary>
        /// A Nothing observer, as passed on going offline, removes all observers.
        /// </summary>
        private void RemoveObservers(Maybe<IAlviVelGpsObserver> observer)
        {
            if (observer.IsSomething()) _alviVelGpsObservable.UnregisterObserver(observer.Value);
            else _alviVelGpsObservable.UnregisterAll();
        }

        private void CancelTimer()
        {
            _connectionStatusCheckingTimer.Stop();
        }

        /// <summary>
        /// Stopping the hub leaves the dog and observers in place, which lets ConnectionReset and
        /// HubReconnected resubscribe.
        /// </summary>
        public Task CloseConnection() => _locationSignalRHubProxy.Stop();

        public ConnectionState ConnectionState => _locationSignalRHubProxy.ConnectionState;

        /// <summary>
        /// The expected time is stored and the timer armed before subscribing, so the first tick
        /// already has a reference. The timer runs at one minute when hasLostContact is true and
        /// five seconds otherwise.
        /// </summary>
        public async Task<Result> SubscribeWithForcedRetry(Guid dogId, IAlviVelGpsObserver observer,
            UtcTime expectedNextContact, bool hasLostContact)
        {
            _nextMessageExpectedAtMaybe = expectedNextContact.ToMaybe();

            SetTimer(hasLostContact);

            return await SubscribeInner(dogId, observer.ToMaybe<IAlviVelGpsObserver>());
        }

        /// <summary>
        /// Runs on every update for the active dog. The timer period follows whether the update
        /// carries lost-contact info. The expected time moves only when contact timings are present
        /// and is otherwise kept.
        /// </summary>
        private void SetForcedRetryValues(LiveMonitorUpdate liveMonitorUpdate)
        {
            SetTimerInterval(liveMonitorUpdate.LocationMonitor.LostContactInfo.IsSomething());

            liveMonitorUpdate.LocationMonitor.ContactTimings.Do(ct =>
            {
                _nextMessageExpectedAtMaybe = ct.NextMessageExpectedAt.ToMaybe();
            });
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one OnTimerElapsed subscription
        /// however often SetTimer runs.
        /// </summary>
        private void SetTimer(bool hasLostContact)
        {
            _connectionStatusCheckingTimer.Elapsed -= OnTimerElapsed;
            _connectionStatusCheckingTimer.Elapsed += OnTimerElapsed;

            SetTimerInterval(hasLostContact);
            _connectionStatusCheckingTimer.Start();
        }

        /// <summary>
        /// Setting Interval on a running System.Timers.Timer restarts its countdown, so each
        /// incoming update also delays the next check.
        /// </summary>
        private void SetTimerInterval(bool hasLostContact)
        {
            var interval = hasLostContact ? LostContactInterval : RecentContactCheckingInterval;
            _connectionStatusCheckingTimer.Interval = interval.TotalMilliseconds;
            
            _logger.Log(LogEntry.Info(this, $"DETERMINED LOST CONTACT STATUS AS [{hasLostContact}]. " + 
                                            $"INTERVAL SET TO {interval}."));
        }

        /// <summary>
        /// The dog is copied once so that the null check and the check itself use the same value.
        /// As an example, with an expected time T and a tick at T+15 s, 15 s exceeds RetryAt and
        /// the monitor is fetched fresh. If it reports a later time the connection is reset;
        /// otherwise the tick only logs and waits for the next one.
        /// </summary>
        private async void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var lastSubscribedDog = _lastSubscribedDog;

            if (_nextMessageExpectedAtMaybe.IsNothing() || lastSubscribedDog.IsNothing())
                return;

            await lastSubscribedDog.Do(async dogId =>
            {
                await _connectionStatusCheckingBypassLock.ActIfNotBusy(async () =>
                {
                    _logger.Log(LogEntry.Info(this, $"CHECKING FOR LIVE UPDATE CONSISTENCY"));
                    
                    await _nextMessageExpectedAtMaybe.Do(async nextContactExpectedAt =>
                    {
                        var currentTime = _timeNow.UtcNow;
                        
                        var intervalSinceLastValidExpectedContact = 
                            currentTime - nextContactExpectedAt;
                        
                        _logger.Log(LogEntry.Info(this, $"AMOUNT OF TIME PASSED SINCE LAST " +
                                                        $"KNOWN EXPECTED CONTACT TIME: " +
                                                        $"{intervalSinceLastValidExpectedContact.TotalSeconds} SEC/S"));
                        
                        if (intervalSinceLastValidExpectedContact > RetryAt)
                        {
                            var remoteMonitorHasUpdatedSinceLastKnownRecord = 
                                await GetCurrentAndNotifyIfDifferent(dogId);
                        
                            if (remoteMonitorHasUpdatedSinceLastKnownRecord)
                                await ConnectionReset(dogId);
                            else
                                _logger.Log(LogEntry.Info(this,
                                    $"MONITOR ON REMOTE HAS NOT CHANGED SINCE THE LAST " + 
                                    $"KNOWN MESSAGE. RESET OF CONNECTION BYPASSED"));
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Stops the hub and then resubscribes the same dog, leaving the observers untouched.
        /// </summary>
        private async Task ConnectionReset(Guid dogId)
        {
            _logger.Log(LogEntry.Info(this, $"ATTEMPTING TO RESET THE CONNECTION"));
                    
            await CloseConnection();
            await SubscribeInner(dogId, Maybe<IAlviVelGpsObserver>.Nothing);
        }

        /// <summary>
        /// Returns false only when a location monitor is fetched whose next expected time is not
        /// later than the recorded one. A later time returns true and advances the recorded time,
        /// for example from T to T+30 s, and also pushes a live update to observers. A failed
        /// retrieval, missing data or a monitor that is not a LocationMonitor also returns true,
        /// which leads the caller to reset the connection.
        /// </summary>
        private async Task<bool> GetCurrentAndNotifyIfDifferent(Guid dogId)
        {
            _logger.Log(LogEntry.Info(this, $"CURRENT STATE OF MONITOR BEING RETRIEVED, " +
                                            $"OBSERVERS BEING NOTIFIED"));

            var dogMonitorRetrievalResult = 
                await _dogMonitorService.GetMonitorFresh(dogId);
            
            DogMonitor dogMonitor;
            LocationMonitor locationMonitor;
                    
            if (dogMonitorRetrievalResult.Succeeded &&
                dogMonitorRetrievalResult.Data.Value.IsSomething() &&
                (dogMonitor = dogMonitorRetrievalResult.Data.Value.Value) != null &&
                (locationMonitor = dogMonitorRetrievalResult.Data.Value.Value.Monitor as LocationMonitor) != null)
            {
                // _nextMessageExpectedAtMaybe.Value is safe to read here only because the sole
                // caller, OnTimerElapsed, returns early when it is Nothing.
                var remoteMonitorHasUpdatedSinceLastKnownRecord =
                    locationMonitor.ContactTimings.IsSomething() &&
                    locationMonitor.ContactTimings.Value.NextMessageExpectedAt > _nextMessageExpectedAtMaybe.Value;

                if (remoteMonitorHasUpdatedSinceLastKnownRecord)
                {
                    _nextMessageExpectedAtMaybe =
                        locationMonitor.ContactTimings.Value.NextMessageExpectedAt.ToMaybe();

                    // Not awaited: it goes through the same active-dog filter, sets the retry
                    // values again, invalidates the cache and notifies in the background.
                    UpdateObserversOfLiveUpdate(
                        new LiveMonitorUpdate(dogMonitor.DogId, locationMonitor));
                }
                
                return remoteMonitorHasUpdatedSinceLastKnownRecord;
            }

            return true;
        }
    }
}
