/*
 * Keeps a list of GPS observers and fans out live monitor updates and subscription
 * acknowledgements to them. Registration ignores duplicates. Each notify method picks out only the
 * observers that implement the matching nested callback interface. It runs every callback on the
 * main thread through the invoker and awaits them all together. A failing callback is logged along
 * with the update instead of being thrown to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Location.AppService.DataTransfer.Dtos;
using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Common.Logging;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public class AlviVelGpsObservable : IAlviVelGpsObservable
    {
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly ILogger _logger;

        /// <summary>
        /// Holds observers in registration order; an observer may implement either nested callback
        /// interface, both or neither, and is only called for the ones it implements.
        /// </summary>
        private readonly List<IAlviVelGpsObserver> _liveMonitorUpdateObservers = new List<IAlviVelGpsObserver>();

        public AlviVelGpsObservable(IMainThreadInvoker mainThreadInvoker, ILogger logger)
        {
            _mainThreadInvoker = mainThreadInvoker;
            _logger = logger;
        }

        public void RegisterObserver(IAlviVelGpsObserver observer)
        {
            // The Contains check keeps each observer in the list once, so registering it twice
            // still gives it one callback per notification.
            if (!_liveMonitorUpdateObservers.Contains(observer))
            {
                _liveMonitorUpdateObservers.Add(observer);
            }
        }

        public void UnregisterObserver(IAlviVelGpsObserver observer)
        {
            // Removing an observer that was never registered does nothing, because List.Remove
            // just returns false.
            _liveMonitorUpdateObservers.Remove(observer);
        }

        public void UnregisterAll()
        {
            _liveMonitorUpdateObservers.Clear();
        }

        /// <inheritdoc />
        public async Task NotifyObserversOfLiveUpdate(LiveMonitorUpdate liveMonitorUpdate)
        {
            try
            {
                // All matching callbacks are dispatched at once; if any throw, WhenAll still waits
                // for every one and then rethrows into the catch below.
                await Task.WhenAll(_liveMonitorUpdateObservers
                    .OfType<IAlviVelGpsObserver.LiveUpdate>()
                    .Select(async observer =>
                    {
                        await _mainThreadInvoker
                            .InvokeOnMainThreadAsync(() => observer.OnLiveMonitorUpdate(liveMonitorUpdate));
                    }));
            }
            catch (System.Exception e)
            {
                // The exception is logged with the update that caused it and then swallowed, so
                // one failing observer never faults the caller's task.
                _logger.Log(LogEntry.Error(this, LogData.Create(e, liveMonitorUpdate)));
            }
        }

        /// <inheritdoc />
        public async Task NotifyObserversOfSubscriptionAcknowledgement(LiveMonitorUpdate liveMonitorUpdate)
        {
            try
            {
                // Same fan-out as the live update path, but it only reaches observers that
                // implement SubscriptionAcknowledged.
                await Task.WhenAll(_liveMonitorUpdateObservers
                    .OfType<IAlviVelGpsObserver.SubscriptionAcknowledged>()
                    .Select(async observer =>
                    {
                        await _mainThreadInvoker
                            .InvokeOnMainThreadAsync(() => observer.OnSubscriptionAcknowledged(liveMonitorUpdate));
                    }));
            }
            catch (System.Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, liveMonitorUpdate)));
            }
        }
    }
}
