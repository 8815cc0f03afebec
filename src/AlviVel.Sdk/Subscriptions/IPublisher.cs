using System;
using LiteDB;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain;

namespace AlviVel.Sdk.Subscriptions
{
    public interface IPublisher
    {

        /// <summary>
        /// Publishes a data change for a specific object.
        /// </summary>
        /// <param name="domainObject">The object to publish an update for.</param>
        /// <see cref="DomainObject"/>
        void Publish(DomainObject domainObject, PropertyName propertyName);
        /// <summary>
        /// Publishes a change by object id when the object itself is not at hand.
        /// </summary>
        void Publish(Guid id, PropertyName propertyName);
    }
}
