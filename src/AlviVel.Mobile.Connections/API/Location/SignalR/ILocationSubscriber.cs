/*
 * Declares the contract for subscribing GPS observers to a dog's live location updates,
 * unsubscribing them and closing the connection, and exposes the connection state with a
 * state-changed event.
 */
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API.Location.SignalR.Observer;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Connections.API.Location.SignalR
{
    public interface ILocationSubscriber
    {
        event EventHandler<ConnectionStateChangedEventArgs> OnConnectionStateChanged;

        ConnectionState ConnectionState { get; }

        /// <summary>
        /// Takes the next expected contact time and a lost-contact flag in addition to what
        /// Subscribe takes.
        /// </summary>
        Task<Result> SubscribeWithForcedRetry(Guid dogId, IAlviVelGpsObserver observer, UtcTime expectedNextContact, bool hasLostContact);

        Task<Result> Subscribe(Guid dogId, IAlviVelGpsObserver observer);

        Task Unsubscribe(IAlviVelGpsObserver observer);

        Task CloseConnection();
    }
}
