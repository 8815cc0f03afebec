/*
 * Declares a base observer interface with two nested sub-interfaces, one for live monitor updates
 * and one for subscription acknowledgements, each receiving a LiveMonitorUpdate, so an observer
 * implements only the callback it needs.
 */
using AlviVel.Location.AppService.DataTransfer.Dtos;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Location.SignalR.Observer
{
    public interface IAlviVelGpsObserver
    {
        public interface LiveUpdate : IAlviVelGpsObserver
        {
            Task OnLiveMonitorUpdate(LiveMonitorUpdate liveMonitorUpdate);
        }

        public interface SubscriptionAcknowledged : IAlviVelGpsObserver
        {
            Task OnSubscriptionAcknowledged(LiveMonitorUpdate liveMonitorUpdate);
        }
    }
}
