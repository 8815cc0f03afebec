/*
 * Routing effect carrying an autofill content type to the platform effect registered under its
 * resolved id.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Effects.Autofill
{
    public class AutofillEffect : RoutingEffect
    {
        public AutofillContentType Type { get; set; }

        public AutofillEffect() : base($"{EffectsResolutionGroup.GetFullEffectId(nameof(AutofillEffect))}") { }
    }
}
