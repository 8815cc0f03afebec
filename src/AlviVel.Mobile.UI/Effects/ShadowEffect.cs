/*
 * Routing effect passing a shadow radius and X and Y distances to the platform effect registered
 * under its resolved id.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Effects
{
    public class ShadowEffect : RoutingEffect
    {
        public float Radius { get; set; }

        public float DistanceX { get; set; }

        public float DistanceY { get; set; }

        public ShadowEffect() : base($"{EffectsResolutionGroup.GetFullEffectId(nameof(ShadowEffect))}") { }
    }
}
