/*
 * Holds a badge's progress and its start time keyed by the badge's Id, with mutable properties
 * whose setters reject null, and implements IIdentifiable from the storage interfaces. It can be
 * built from raw values or from a BadgeInProgress, in which case only the badge Id is kept and the
 * Badge object itself is dropped.
 */
using System;
using AlviVel.Common.Awards;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.Badges
{
    public class BadgeProgress : IIdentifiable
    {
        private Progress _progress;
        private UtcTime _progressStartedAt;

        /// <summary>
        /// Any Guid is accepted as Id; after the explicit checks the two references still pass
        /// through the guarded setters.
        /// </summary>
        public BadgeProgress(
            Guid id,
            Progress progress,
            UtcTime progressStartedAt)
        {
            if (progress == null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            if (progressStartedAt == null)
            {
                throw new ArgumentNullException(nameof(progressStartedAt));
            }
            
            Id = id;
            Progress = progress;
            ProgressStartedAt = progressStartedAt;
        }

        public BadgeProgress(BadgeInProgress badgeInProgress)
        {
            if (badgeInProgress == null)
            {
                throw new ArgumentNullException(nameof(badgeInProgress));
            }
            
            // Id is the badge's Id, so a BadgeProgress names the badge it belongs to rather than
            // having an identity of its own.
            Id = badgeInProgress.Badge.Id;
            Progress = badgeInProgress.Progress;
            ProgressStartedAt = badgeInProgress.ProgressStartedAt;
        }

        public Guid Id { get; set; }

        /// <summary>
        /// A null assignment throws ArgumentNullException before the field is written, leaving the
        /// previous value in place.
        /// </summary>
        public Progress Progress { get => _progress ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Awards.Progress AlviVel.Common.Domain.Badges.BadgeProgress::Progress()' is null."); set => _progress = value ?? throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'AlviVel.Common.Awards.Progress AlviVel.Common.Domain.Badges.BadgeProgress::Progress()' to null."); }

        public UtcTime ProgressStartedAt { get => _progressStartedAt ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Domain.Badges.BadgeProgress::ProgressStartedAt()' is null."); set => _progressStartedAt = value ?? throw new ArgumentNullException(nameof(value), "[NullGuard] Cannot set the value of property 'AlviVel.Common.Time.UtcTime AlviVel.Common.Domain.Badges.BadgeProgress::ProgressStartedAt()' to null."); }
    }
}
