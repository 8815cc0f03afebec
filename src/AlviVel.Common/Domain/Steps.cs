/*
 * Wraps an optional step count in a domain object that compares by the base equality plus the step
 * count. The constructor always sets the count to Nothing, and the private read-only field is
 * never reassigned.
 */
using System;
using JetBrains.Annotations;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain
{
    public class Steps : DomainObject, IEquatable<Steps>
    {
        private readonly Maybe<StepCount> stepCount;

        public Steps(Guid id, [NotNull] ITraceableTimestamp created, [NotNull] ITraceableTimestamp modified) 
            : base(id, created, modified)
        {
            this.stepCount = Maybe<StepCount>.Nothing;
        }

        public Maybe<StepCount> StepCount => this.stepCount;

        #region Overrides of Object

        /// <inheritdoc />
        public bool Equals([NotNull] Steps other)
        {
            if (other is null) throw new ArgumentNullException(nameof(other));

            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            return base.Equals(other) && object.Equals(this.StepCount, other.StepCount);
        }

        /// <inheritdoc />
        public override bool Equals([NotNull] object obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so a derived instance never equals a plain Steps,
            // before handing off to the typed Equals.
            if (obj.GetType() != this.GetType()) return false;
            return this.Equals((Steps) obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // Mixes the base hash with the step count's hash using the 397 multiplier,
                // matching the two parts that Equals compares.
                return (base.GetHashCode() * 397) ^ (this.StepCount != null ? this.StepCount.GetHashCode() : 0);
            }
        }

        #endregion
    }
}
