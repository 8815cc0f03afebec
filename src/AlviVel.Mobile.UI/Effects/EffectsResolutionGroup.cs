using System;

namespace AlviVel.Mobile.UI.Effects
{
    public static class EffectsResolutionGroup
    {
        public const string UriHostNameType = "AlviVel";

        /// <summary>
        /// Builds ids such as "AlviVel.ShadowEffect", which platform effects have to be registered
        /// under.
        /// </summary>
        public static string GetFullEffectId(string effectName) => $"{UriHostNameType}.{effectName}";
    }
}
