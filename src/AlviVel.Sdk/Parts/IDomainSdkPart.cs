using System;
using System.Reactive;
using System.Threading.Tasks;
using LiteDB;
using AlviVel.Common.DataSync;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.UpdateTracking;
using AlviVel.Maybe;
using AlviVel.Sdk.Subscriptions;

namespace AlviVel.Sdk.Parts
{
    /// <summary>
    /// Controls whether an update notifies subscribers.
    /// </summary>
    public enum UpdateOptions
    {
        None,
        /// <summary>
        /// Applies the change without publishing it to subscribers.
        /// </summary>
        SuppressNotification,
        Default = None,
        NoRoost = SuppressNotification
    }

    /// <summary>
    /// Generic access to stored domain objects and their change subscriptions.
    /// </summary>
    public interface IDomainSdkPart
    {
        /// <summary>
        /// The updater gets the current parent and returns the update to apply; the parent must be
        /// syncable.
        /// </summary>
        Task<Update<TParent>> Update<TParent>(TParent parent,
            Func<TParent, Update<TParent>> updater) where TParent : ISyncable;

        /// <summary>
        /// Variant whose updater also gets a TrackingUpdater to record the changes it makes.
        /// </summary>
        Task<Update<TParent>> Update<TParent>(TParent parent,
            Func<TParent, TrackingUpdater, Update<TParent>> updater) where TParent : ISyncable;

        /// <summary>
        /// Variant whose options say whether subscribers to the parent are told of the change.
        /// </summary>
        Task<Update<TParent>> Update<TParent>(TParent parent,
            Func<TParent, TrackingUpdater, Update<TParent>> updater, UpdateOptions options) where TParent : ISyncable;

        /// <summary>
        /// This method gets domain object from the local storage and populates all "child" store identifiers. This process can
        /// also be called hydration. Any subsequent call to load related objects for a particular domain objects in turn will
        /// be served from memory using the <see cref="MemoryStore{T}"/>.
        /// </summary>
        Task<Maybe<T>> Get<T>(Guid id) where T : class, IIdentifiable;

        /// <summary>
        /// Allows <see cref="DomainObject"/>s to subscribe for updates that may affect their bindings.
        /// Can also be used to subscribe for any other type of data changes.
        /// </summary>
        /// <param name="subscription">The subscription to register.</param>
        /// <returns>An <see cref="IObservable{T}"/> that will notify subscribers of changes happening
        /// in the subscribed to entity.</returns>
        IObservable<Subscription> Subscribe(ObjectSubscription subscription);

        /// <summary>
        /// Stop receiving data changes updates for the specified object.
        /// </summary>
        /// <param name="subscriber">The subscriber to the updates.</param>
        /// <see cref="ObjectSubscription"/>
        void Unsubscribe(object subscriber);
    }
}
