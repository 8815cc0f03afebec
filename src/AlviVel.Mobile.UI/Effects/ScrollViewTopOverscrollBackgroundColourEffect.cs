/*
 * Routing effect passing a background colour to the platform effect registered under its resolved
 * id.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Effects
{
    public class ScrollViewTopOverscrollBackgroundColourEffect : RoutingEffect
    {
		public Color BackgroundColor { get; set; }

		public ScrollViewTopOverscrollBackgroundColourEffect() : base($"{EffectsResolutionGroup.GetFullEffectId(nameof(ScrollViewTopOverscrollBackgroundColourEffect))}") { }
	}
}
