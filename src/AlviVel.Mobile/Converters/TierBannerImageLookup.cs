using System;
using System.Linq;
using AlviVel.Common.Domain.Life.Tiers;
using Xamarin.Forms;

namespace AlviVel.Mobile.Models
{
    /// <summary>
    /// Finds the banner of one of the fixed membership tiers by its id.
    /// </summary>
    public static class TierBannerImageLookup
    {
        /// <summary>
        /// Null for an id that is not one of the fixed tiers.
        /// </summary>
        public static TierBannerImage GetBannerImageForTierGuid(Guid tierId)
        {
            var tier = StaticTiers.All.FirstOrDefault(t => t.Id == tierId);
            if (tier == null)
                return null;

            var textColour = tier.TextColor;
            return new TierBannerImage(
                tier.ImagePath.Value,
                Color.FromRgba(textColour.R, textColour.G, textColour.B, textColour.A));
        }
    }
}
