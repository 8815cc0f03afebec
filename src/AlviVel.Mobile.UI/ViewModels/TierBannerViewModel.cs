/*
 * Builds a tier banner image path from a tier id by looking the id up in a fixed table of tier
 * names, and throws when the id is not listed.
 */
using System;
using System.Collections.Generic;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.ViewModels {
    public class TierBannerViewModel {
        public string ImagePath { get; }

        public TierBannerViewModel(string imagePath) {
            ImagePath = imagePath;
        }

        public static TierBannerViewModel FromRemoteMessage(Guid tierId) {
            var tierIdToNameMap = new Dictionary<string, string> {
                {"a5d7033a-2ffd-46f0-9ae9-248872465272", "Bronze"},
                {"822b44a4-1463-40a8-8b46-376ac0b4c96c", "Silver"},
                {"125b29bc-198f-4bd3-9a3a-df786fbc5a89", "Gold"},
                {"9c576292-63a9-4323-9c17-54b3fbddd50c", "Platinum"}
            };

            // Keys are compared with the Guid's default string form, which is lowercase with
            // hyphens, so table keys must be written that way to match.
            var maybeTierEntry = tierIdToNameMap.SingleMaybe(x => x.Key == tierId.ToString());
            if(!maybeTierEntry.HasValue) {
                throw new ArgumentNullException($"No tier found for id {tierId}");
            }

            // The tier name is lowercased into the file name, so Gold gives
            // Points/points_tier_gold.png.
            var imagePath = $"Points/points_tier_{maybeTierEntry.Value.Value.ToLower()}.png";
            return new TierBannerViewModel(imagePath);
        }
    }
}
