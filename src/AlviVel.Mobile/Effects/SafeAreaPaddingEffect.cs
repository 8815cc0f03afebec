/*
 * Tells the platform effect registered under this id which safe-area sides to pad, and whether to
 * also add legacy top padding.
 */
using AlviVel.Mobile.Services.SafeArea;
using Xamarin.Forms;

namespace AlviVel.Mobile.Effects
{
    public class SafeAreaPaddingEffect : RoutingEffect
    {
        public SafeAreaSideTypeFlags SideFlags { get; set; }
        public bool AddLegacyTopPadding { get; set; }

        public SafeAreaPaddingEffect() : base("AlviVel.SafeAreaPaddingEffect")
        {
        }
    }
}
