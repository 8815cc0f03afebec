/*
 * Represents an ordered, non-empty list of badges that becomes valid after a start time, and
 * answers position questions on it: the first badge, the last badge also present in a BadgeSeries,
 * and the badge after a given one. Lookups go through Badge equality, which compares Ids only. The
 * list is stored as passed, not copied, so its order is the sequence order and later changes the
 * caller makes to it show through here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Enums;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeSequence : DomainObject, IEnumerable<Badge>
    {
        private readonly IList<Badge> _badges;
        private readonly UtcTime _validFrom;

        public BadgeSequence(
            Guid id,
            ITraceableTimestamp created,
            ITraceableTimestamp modified,
            IList<Badge> badges,
            bool progressVisible,
            UtcTime validFrom,
            ProgressStrategyType progressStrategyType)
            : base(id, created, modified)
        {
            if (created == null)
            {
                throw new ArgumentNullException(nameof(created));
            }

            if (modified == null)
            {
                throw new ArgumentNullException(nameof(modified));
            }

            if (badges == null)
            {
                throw new ArgumentNullException(nameof(badges));
            }

            if (validFrom == null)
            {
                throw new ArgumentNullException(nameof(validFrom));
            }

            // An empty list is refused because First reads the first element.
            if (!badges.Any())
            {
                throw new ArgumentException("Cannot construct with no badges");
            }
            
            _badges = badges;
            ProgressVisible = progressVisible;
            _validFrom = validFrom;
            ProgressStrategyType = progressStrategyType;
        }

        public bool ProgressVisible { get; }

        /// <summary>
        /// This BadgeSequence will not be valid til after this time. This property
        /// is intended to be used in conjunction with IsValid.
        /// </summary>
        public UtcTime ValidFrom => _validFrom ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Domain.Badges.BadgeSequence::ValidFrom()' is null.");
        
        public ProgressStrategyType ProgressStrategyType { get; }

        public bool IsValid(ITimeNow timeNow)
        {
            if (timeNow == null)
            {
                throw new ArgumentNullException(nameof(timeNow));
            }

            // Strictly later than ValidFrom: at exactly ValidFrom the sequence is still not valid.
            return timeNow.UtcNow > ValidFrom;
        }

        public Badge First()
        {
            // The constructor checked for at least one badge when it ran.
            return _badges.First() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Domain.Badges.Badge AlviVel.Common.Domain.Badges.BadgeSequence::First()' is null.");
        }

        public Maybe<Badge> LastAwarded(BadgeSeries badgeSeries)
        {
            if (badgeSeries == null)
            {
                throw new ArgumentNullException(nameof(badgeSeries));
            }

            // Intersect keeps this sequence's order and drops duplicates by Id, and LastMaybe
            // takes the last of those; for sequence A, B, C and a series holding C and A the
            // intersection is A, C and the result is C.
            return _badges.Intersect(badgeSeries.Values()).LastMaybe() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Badges.Badge> AlviVel.Common.Domain.Badges.BadgeSequence::LastAwarded(AlviVel.Common.Domain.ParameterSeries.BadgeSeries)' is null.");
        }

        public Maybe<Badge> NextFromBadge(Badge badge)
        {
            if (badge == null)
            {
                throw new ArgumentNullException(nameof(badge));
            }

            // Contains and IndexOf match by Id, so a different Badge instance with the same Id
            // finds the same position.
            if (_badges.Contains(badge))
            {
                // For badges A, B, C: B is at index 1 and returns C; C gives index 3, past the
                // end, where ElementAtOrDefault yields null before ToMaybe.
                return _badges.ElementAtOrDefault(_badges.IndexOf(badge) + 1).ToMaybe() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Badges.Badge> AlviVel.Common.Domain.Badges.BadgeSequence::NextFromBadge(AlviVel.Common.Domain.Badges.Badge)' is null.");
            }

            // A badge not in this sequence is an error, not an empty result.
            throw new ArgumentException("Badge not found in this BadgeSequence");
        }

        /// <summary>
        /// Enumerates in stored order, the same order NextFromBadge and LastAwarded use.
        /// </summary>
        public IEnumerator<Badge> GetEnumerator()
        {
            return _badges.GetEnumerator() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerator`1<AlviVel.Common.Domain.Badges.Badge> AlviVel.Common.Domain.Badges.BadgeSequence::GetEnumerator()' is null.");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator() ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.IEnumerator AlviVel.Common.Domain.Badges.BadgeSequence::System.Collections.IEnumerable.GetEnumerator()' is null.");
        }
    }
}
