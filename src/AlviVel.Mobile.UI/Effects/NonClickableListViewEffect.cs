/*
 * Routing effect with no settings; it only names the matching registered platform effect.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Effects
{
    public class NonClickableListViewEffect : RoutingEffect
    {
        public NonClickableListViewEffect() : base($"{EffectsResolutionGroup.GetFullEffectId(nameof(NonClickableListViewEffect))}") {}
    }
}
