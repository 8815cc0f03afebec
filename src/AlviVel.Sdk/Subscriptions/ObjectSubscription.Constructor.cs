using System;
using JetBrains.Annotations;
using AlviVel.Common.DataSync;
using AlviVel.Common.Interfaces.Storage;

namespace AlviVel.Sdk.Subscriptions
{
    public partial class ObjectSubscription
    {
        /// <summary>
        /// Subscribes to changes of one property of the given object, keyed by the object's Id.
        /// </summary>
        public ObjectSubscription([NotNull] object subscriber, [NotNull] IIdentifiable subscribedTo, [NotNull] PropertyName propertyName)
            : base(subscribedTo.Id, propertyName)
        {
            this.subscriber = subscriber ?? throw new ArgumentNullException(nameof(subscriber));
        }
    }
}
