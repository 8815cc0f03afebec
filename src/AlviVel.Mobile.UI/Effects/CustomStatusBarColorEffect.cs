/*
 * Routing effect passing a status bar colour to the platform effect registered under its resolved
 * id.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Effects
{
	public class CustomStatusBarColorEffect : RoutingEffect
	{
		public Color StatusBarColor { get; set; }

		public CustomStatusBarColorEffect() : base($"{EffectsResolutionGroup.GetFullEffectId(nameof(CustomStatusBarColorEffect))}") { }
	}
}
