/*
 * Defines a fixed palette of eight text colours, created once from hex strings, and looks one up
 * by a case-insensitive name. Each lookup name is the matching field name in lower case.
 */
using System;
using Xamarin.Forms;
namespace AlviVel.Mobile.UI.Theme
{
    public static class TextColours
    {
        public static readonly Color NormalText;
        public static readonly Color MidText;
        public static readonly Color LightText;
        public static readonly Color OrangeText;
        public static readonly Color ReversedNormalText;
        public static readonly Color ReversedMidText;
        public static readonly Color ReversedLightText;
        public static readonly Color ReversedOrangeText;
        /// <summary>
        /// Lowercases the name before matching, so "OrangeText" and "ORANGETEXT" both return true
        /// with OrangeText, while "Blue" returns false. A null name throws at ToLower.
        /// </summary>
        public static bool TryGetValueFromName(string colourName, out Color colour)
        {
            switch (colourName.ToLower())
            {
                case "normaltext":
                    colour = NormalText;
                    return true;
                case "midtext":
                    colour = MidText;
                    return true;
                case "lighttext":
                    colour = LightText;
                    return true;
                case "orangetext":
                    colour = OrangeText;
                    return true;
                case "reversednormaltext":
                    colour = ReversedNormalText;
                    return true;
                case "reversedmidtext":
                    colour = ReversedMidText;
                    return true;
                case "reversedlighttext":
                    colour = ReversedLightText;
                    return true;
                case "reversedorangetext":
                    colour = ReversedOrangeText;
                    return true;
            }
            // The out value must be assigned on every path, so unknown names still receive
            // NormalText, which callers ignoring the result will use.
            colour = NormalText;
            return false;
        }
        /// <summary>
        /// Runs before the class is first used, so the fields are set before any lookup reads them.
        /// </summary>
        static TextColours()
        {
            NormalText = Color.FromHex("#B3000000");
            MidText = Color.FromHex("#80000000");
            LightText = Color.FromHex("#26000000");
            OrangeText = Color.FromHex("#DB5639");
            ReversedNormalText = Color.FromHex("#FFFFFFFF");
            ReversedMidText = Color.FromHex("#B3FFFFFF");
            ReversedLightText = Color.FromHex("#40FFFFFF");
            ReversedOrangeText = Color.FromHex("#FFFF6340");
        }
    }
}
