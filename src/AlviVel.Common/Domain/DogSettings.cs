/*
 * Holds a dog's time zone name, optional stride length and activity goal overrides, and weight
 * unit as an immutable domain object whose fields are fixed in the constructor. The constructor
 * rejects an activity goal override under five minutes, so any instance that holds a goal holds
 * one of at least five. The time zone name can be resolved to a TimeZoneInfo through a converter
 * the caller supplies. Equality compares the settings values, not object identity.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Timezone;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain
{
    public class DogSettings : DomainObject, IEquatable<DogSettings>
    {
        private readonly TimeZoneName timeZoneName;
        /// <summary>
        /// Nothing means no override is set; the stride length value itself is not range-checked.
        /// </summary>
        private readonly Maybe<double> overriddenStrideLengthInMetres;
        private readonly Maybe<int> overriddenActivityGoalInMinutes;
        private readonly WeightUnit weightUnit;

        public DogSettings(Guid id, [NotNull] ITraceableTimestamp created,
            [NotNull] ITraceableTimestamp modified, [NotNull] TimeZoneName timeZoneName,
            [NotNull] Maybe<double> overriddenStrideLengthInMetres,
            [NotNull] Maybe<int> overriddenActivityGoalInMinutes, [NotNull] WeightUnit weightUnit) : base(id, created,
            modified)
        {
            // Only a present goal is checked, so Nothing passes. The comparison is strict: a goal
            // of 4 throws, while 5 is accepted.
            if (overriddenActivityGoalInMinutes.HasValue &&
                overriddenActivityGoalInMinutes.Value < 5)
            {
                throw new ArgumentOutOfRangeException(
                    $"Given overridden goal below minimum ({5}): {overriddenActivityGoalInMinutes.Value}");
            }
            
            this.timeZoneName = timeZoneName;
            this.overriddenStrideLengthInMetres = overriddenStrideLengthInMetres;
            this.overriddenActivityGoalInMinutes = overriddenActivityGoalInMinutes;
            this.weightUnit = weightUnit;
        }

        public TimeZoneName TimeZoneName => this.timeZoneName;

        public Maybe<double> OverriddenStrideLengthInMetres => this.overriddenStrideLengthInMetres;

        public Maybe<int> OverriddenActivityGoalInMinutes => this.overriddenActivityGoalInMinutes;

        public WeightUnit WeightUnit => this.weightUnit;
        
        /// <summary>
        /// Delegates to the time zone name's own conversion; the Maybe result leaves callers to
        /// handle the case where no TimeZoneInfo is produced.
        /// </summary>
        public Maybe<TimeZoneInfo> TimeZoneInfo([NotNull] ITimeZoneNameConverter timeZoneNameConverter)
        {
            return this.TimeZoneName.ToTimeZoneInfo(timeZoneNameConverter);
        }

        #region Overrides of Object

        /// <inheritdoc />
        public bool Equals([CanBeNull] DogSettings other)
        {
            // A null argument is simply unequal, and the reference check skips the field
            // comparisons when both sides are the same instance.
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Equality compares time zone, stride override, activity goal override and weight
            // unit; it ignores the inherited id and timestamps.
            return object.Equals(this.TimeZoneName, other.TimeZoneName) &&
                   this.OverriddenStrideLengthInMetres.Equals(other.OverriddenStrideLengthInMetres)
                   && this.OverriddenActivityGoalInMinutes.Equals(other.OverriddenActivityGoalInMinutes)
                   && this.WeightUnit == other.WeightUnit;
        }

        /// <inheritdoc />
        public override bool Equals([NotNull] object obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));

            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain DogSettings, even with identical fields.
            if (obj.GetType() != this.GetType()) return false;
            return this.Equals((DogSettings) obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // Hashes three of the fields that Equals compares, so equal objects hash alike.
                int hashCode = (this.TimeZoneName != null ? this.TimeZoneName.GetHashCode() : 0);
                // Each step multiplies the running hash by 397 and XORs in the next field; inside
                // the unchecked block the multiplication wraps instead of throwing.
                hashCode = (hashCode * 397) ^ this.OverriddenStrideLengthInMetres.GetHashCode();
                hashCode = (hashCode * 397) ^ (this.WeightUnit != null ? this.WeightUnit.GetHashCode() : 0);
                return hashCode;
            }
        }

        #endregion
    }
}
