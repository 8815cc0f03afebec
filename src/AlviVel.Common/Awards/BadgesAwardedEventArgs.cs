/*
 * Event payload that carries the list of badges in progress passed to its constructor, exposed
 * through a public field that callers can read or replace.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.NullGuard;

namespace AlviVel.Common.Awards
{
    public class BadgesAwardedEventArgs : EventArgs
    {
        public List<BadgeInProgress> BadgesInProgress;

        public BadgesAwardedEventArgs([NotNull] List<BadgeInProgress> awardedBadges)
        {
            BadgesInProgress = awardedBadges;
        }
    }
}
