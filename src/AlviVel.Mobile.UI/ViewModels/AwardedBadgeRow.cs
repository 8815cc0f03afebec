using System;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// Two badges side by side in one album row.
    /// </summary>
    public class AwardedBadgeRow : Tuple<BadgeViewModel, BadgeViewModel>
    {
        /// <summary>
        /// A missing second badge becomes a placeholder (IsInvalid), so an odd number of badges
        /// still fills the last row.
        /// </summary>
        public AwardedBadgeRow(BadgeViewModel item1, BadgeViewModel item2) : base(item1, item2 ?? new BadgeViewModel())
        {
        }
    }
}
