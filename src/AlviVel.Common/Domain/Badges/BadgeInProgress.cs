/*
 * Pairs a badge with its progress and the time that progress began, all required and fixed at
 * construction. It can be wrapped as an occurrence timed at the progress start, and it compares by
 * value: badge Id, progress and start time must all match, and the hash code combines the same
 * three parts so it agrees with Equals.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Awards;
using AlviVel.Common.Support;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeInProgress
    {
        private readonly Badge _badge;
        private readonly Progress _progress;
        private readonly UtcTime _progressStartedAt;

        public BadgeInProgress(
            Badge badge,
            Progress progress,
            UtcTime progressStartedAt)
        {
            if (badge == null)
            {
                throw new ArgumentNullException(nameof(badge));
            }

            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            if (progressStartedAt == null)
            {
                throw new ArgumentNullException(nameof(progressStartedAt));
            }

            _badge = badge;
            _progress = progress;
            _progressStartedAt = progressStartedAt;
        }

        public Badge Badge => _badge ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Badges.Badge AlviVel.Common.Domain.Badges.BadgeInProgress::Badge()' is null.");

        public Progress Progress => _progress ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Awards.Progress AlviVel.Common.Domain.Badges.BadgeInProgress::Progress()' is null.");

        public UtcTime ProgressStartedAt => _progressStartedAt ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Domain.Badges.BadgeInProgress::ProgressStartedAt()' is null.");
        
        /// <summary>
        /// Uses ProgressStartedAt as the occurrence's time and this instance as its payload.
        /// </summary>
        public Occurrence<BadgeInProgress> AsOccurrence()
        {
            return new Occurrence<BadgeInProgress>(ProgressStartedAt, this) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Support.Occurrence`1<AlviVel.Common.Domain.Badges.BadgeInProgress> AlviVel.Common.Domain.Badges.BadgeInProgress::AsOccurrence()' is null.");
        }
        
        /// <summary>
        /// Null throws ArgumentNullException; other types are unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return obj is BadgeInProgress badgeInProgress && Equals(badgeInProgress);
        }

        public bool Equals(BadgeInProgress other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Badge equality is by Id only, so entries for badges with the same Id but different
            // text count as equal when progress and start time also match.
            return Badge.Equals(other?.Badge) && Progress.Equals(other?.Progress) && ProgressStartedAt.Equals(other?.ProgressStartedAt);
        }

        /// <summary>
        /// Starts from a fixed seed and, for each of the three parts, multiplies the running value
        /// by a fixed factor and adds that part's hash, so the same three values in another order
        /// would give a different result.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = 2098246106;
            hashCode = hashCode * -1521134295 + EqualityComparer<Badge>.Default.GetHashCode(Badge);
            hashCode = hashCode * -1521134295 + EqualityComparer<Progress>.Default.GetHashCode(Progress);
            hashCode = hashCode * -1521134295 + EqualityComparer<UtcTime>.Default.GetHashCode(ProgressStartedAt);
            return hashCode;
        }
    }
}
