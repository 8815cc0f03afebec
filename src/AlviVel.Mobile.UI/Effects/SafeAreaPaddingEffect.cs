/*
 * Routing effect passing which safe-area sides to pad, plus a legacy top-padding switch, to the
 * platform effect registered under its resolved id.
 */
using AlviVel.Mobile.UI.Services.UI.SafeArea;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Effects
{
    public class SafeAreaPaddingEffect : RoutingEffect
    {
        public SafeAreaSideTypeFlags SideFlags { get; set; }
        public bool AddLegacyTopPadding { get; set; }

        public SafeAreaPaddingEffect() : base($"{EffectsResolutionGroup.GetFullEffectId(nameof(SafeAreaPaddingEffect))}") { }
    }
}
