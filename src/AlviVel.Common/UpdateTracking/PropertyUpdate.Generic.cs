/*
 * An immutable pair of a property name and the timestamped occurrence recorded for it.
 */
using AlviVel.Common.DataSync;
using AlviVel.Common.Support;

namespace AlviVel.Common.UpdateTracking
{
    public class PropertyUpdate<T>
    {
        private readonly Occurrence<T> occurrence;
        private readonly PropertyName propertyName;

        public PropertyUpdate(PropertyName propertyName, Occurrence<T> occurrence)
        {
            this.occurrence = occurrence;
            this.propertyName = propertyName;
        }

        public Occurrence<T> Occurrence => this.occurrence;
        public PropertyName PropertyName => this.propertyName;
    }
}
