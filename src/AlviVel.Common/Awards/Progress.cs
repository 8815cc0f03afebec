/*
 * Award progress expressed as a fraction from 0 to 1 plus a runtime-typed remaining value, with
 * value equality over both parts.
 */
using AlviVel.Common.Typing;
using AlviVel.Common.NullGuard;
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Awards
{
    public class Progress : IAward
    {
        private readonly RuntimeTypedObject _valueRemaining;

        public Progress(double proportionalProgress, [NotNull] RuntimeTypedObject valueRemaining)
        {
            // Both bounds are inclusive, so 0.0 and 1.0 are accepted, while 1.01 or -0.1 throw.
            if (proportionalProgress < 0.0 || proportionalProgress > 1.0)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(proportionalProgress),
                    proportionalProgress,
                    "Should be between 0 and 1 (inclusive)"
                );
            }

            ProportionalProgress = proportionalProgress;
            _valueRemaining = valueRemaining;
        }

        public double ProportionalProgress { get; }

        [NotNullReturn]
        public RuntimeTypedObject ValueRemaining => _valueRemaining;

        /// <summary>
        /// The constructor caps the fraction at 1.0, so this is true only when progress is exactly
        /// 1.0.
        /// </summary>
        public bool IsComplete => (ProportionalProgress >= 1.0);

        public override bool Equals(object obj)
        {
            // Comparing with null throws instead of returning false; any non-null object that is
            // not a Progress compares unequal.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            var other = obj as Progress;
            return (other != null) && Equals(other);
        }

        public bool Equals([NotNull] Progress other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            return ProportionalProgress.Equals(other?.ProportionalProgress) &&
                ValueRemaining.Equals(other?.ValueRemaining);
        }

        public override int GetHashCode()
        {
            // Mixes the hashes of the same two parts that Equals compares, so equal instances hash
            // equally.
            var hashCode = 2098246106;
            hashCode = hashCode * -1521134295 + EqualityComparer<double>
                .Default.GetHashCode(ProportionalProgress);
            hashCode = hashCode * -1521134295 +
                EqualityComparer<RuntimeTypedObject>.Default.GetHashCode(ValueRemaining);
            return hashCode;
        }
    }
}
