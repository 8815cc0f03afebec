/*
 * Holds an updated object together with the property updates that produced it. The list is wrapped
 * in NonEmptyReadOnlyList, and TrackingUpdater's InnerUpdate passes it a one-element array.
 */
using System.Collections.Generic;
using AlviVel.Common.Collections;

namespace AlviVel.Common.UpdateTracking
{
    public class Update<T>
    {
        private readonly T _updatedValue;
        private readonly NonEmptyReadOnlyList<PropertyUpdate> _propertyUpdates;

        public Update(T updatedValue, IList<PropertyUpdate> propertyUpdates)
        {
            _updatedValue = updatedValue;
            _propertyUpdates = new NonEmptyReadOnlyList<PropertyUpdate>(propertyUpdates);
        }

        public T UpdatedValue => this._updatedValue;

        public NonEmptyReadOnlyList<PropertyUpdate> PropertyUpdates => this._propertyUpdates;
    }
}
