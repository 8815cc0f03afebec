using System;

namespace AlviVel.Sdk.Subscriptions
{
    /// <summary>
    /// Subscribe and unsubscribe for data change notifications.
    /// </summary>
    public interface IObjectSubscription
    {
        /// <summary>
        /// Registers the subscription and returns a stream of its changes.
        /// </summary>
        IObservable<Subscription> Subscribe(ObjectSubscription subscription);

        /// <summary>
        /// Stop receiving data changes updates for the specified object.
        /// </summary>
        /// <param name="subscriber">The subscriber to the updates.</param>
        /// <see cref="ObjectSubscription"/>
        void Unsubscribe(object subscriber);
    }
}
