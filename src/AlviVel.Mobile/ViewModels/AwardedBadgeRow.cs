/*
 * Pairs two badge view models for one row, and puts an empty model in place of a null second item.
 */
using System;

namespace AlviVel.Mobile.ViewModels
{
    public class AwardedBadgeRow : Tuple<BadgeViewModel, BadgeViewModel>
    {
        public AwardedBadgeRow(BadgeViewModel item1, BadgeViewModel item2) : base(item1, item2 ?? CreateEmptyModel())
        {
        }

        private static BadgeViewModel CreateEmptyModel() => new();
    }
}
