/*
 * Holds one tier's fixed display data, which the constructor sets once and read-only properties
 * expose, and builds a threshold message from the tier's target value.
 */
using System;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels
{
    public partial class TierViewModel
    {
        public TierViewModel(
            Guid id,
            string name,
            string bannerText,
            int targetValue,
            TierBannerViewModel tierBannerViewModel,
            Color textColour)
        {
            Id = id;
            Name = name;
            BannerText = bannerText;
            TargetValue = targetValue;
            TierBannerViewModel = tierBannerViewModel;
            TextColour = textColour;
        }

        public Guid Id { get; }

        public string Name { get; }

        public string BannerText { get; }

        public int TargetValue { get; }

        public TierBannerViewModel TierBannerViewModel { get; }

        public Color TextColour { get; }

        /// <summary>
        /// Appends a plus sign to the target, so a TargetValue of 500 fills the resource's
        /// placeholder with "500+".
        /// </summary>
        public string TargetValueMessage =>
            string.Format(DogsResources.PointsTierThresholdMessage, $"{TargetValue}+");
    }
}
