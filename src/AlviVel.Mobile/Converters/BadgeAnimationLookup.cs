using AlviVel.Common.Domain.Badges;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// Names the Lottie animation file of a badge. Badges of one sequence share an animation, so
    /// the file is named after the sequence's resource key, e.g. "lottie_badge_stonehenge.json".
    /// </summary>
    public static class BadgeAnimationLookup
    {
        /// <summary>
        /// Null for no badge (an empty placeholder).
        /// </summary>
        public static string GetFileNameForBadge(Badge badge)
        {
            if (badge == null)
                return null;

            return $"lottie_badge_{badge.Text.SequenceResourceKeyBase.Value.ToLowerInvariant()}.json";
        }
    }
}
