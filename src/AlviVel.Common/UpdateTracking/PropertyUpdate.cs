/*
 * Fixes the value type of an object-typed property update to the runtime type of the occurrence's
 * value.
 */
using System;
using AlviVel.Common.DataSync;
using AlviVel.Common.Support;

namespace AlviVel.Common.UpdateTracking
{
    public class PropertyUpdate : PropertyUpdate<object>
    {
        private readonly Type type;

        public PropertyUpdate(PropertyName propertyName, Occurrence<object> occurrence) : base(propertyName, occurrence)
        {
            // This reads the runtime type, not the static type, and it needs a non-null Value to
            // call GetType on.
            this.type = occurrence.Value.GetType();
        }

        public Type Type => this.type;
    }
}
