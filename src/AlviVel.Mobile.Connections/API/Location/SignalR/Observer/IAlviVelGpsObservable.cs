/*
 * Declares the subject side of the GPS observer pattern: observers register or unregister, and
 * live updates and subscription acknowledgements are pushed to them asynchronously as
 * LiveMonitorUpdate values.
 */
using AlviVel.Location.AppService.DataTransfer.Dtos;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Location.SignalR.Observer
{
    public interface IAlviVelGpsObservable
    {
        void RegisterObserver(IAlviVelGpsObserver observer);

        void UnregisterObserver(IAlviVelGpsObserver observer);

        void UnregisterAll();

        Task NotifyObserversOfLiveUpdate(LiveMonitorUpdate liveMonitorUpdate);

        Task NotifyObserversOfSubscriptionAcknowledgement(LiveMonitorUpdate liveMonitorUpdate);
    }
}
