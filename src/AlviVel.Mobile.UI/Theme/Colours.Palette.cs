/*
 * Declares the palette as static readonly colours, grouped as greys, oranges, blues, greens, gold
 * and three colours named for where they are used.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme
{
    /// <summary>
    /// The palette's colours; the static constructor in Colours.cs gives them their values.
    /// </summary>
    public static partial class Colours
    {
        /// <summary>
        /// Being static readonly, these can be assigned only in the static constructor, and that
        /// constructor runs before any of them is first read.
        /// </summary>
        public static readonly Color White;
        public static readonly Color VeryLightGrey;
        public static readonly Color LightGrey;
        public static readonly Color MidGrey;
        public static readonly Color DarkGrey;
        public static readonly Color VeryDarkGrey;
        public static readonly Color Black;

        public static readonly Color VeryLightOrange;
        public static readonly Color LightOrange;
        public static readonly Color PPOrange;
        public static readonly Color DarkOrange;

        public static readonly Color VeryLightBlue;
        public static readonly Color LightBlue;
        public static readonly Color MidBlue;
        public static readonly Color DarkBlue;

        public static readonly Color VeryLightGreen;
        public static readonly Color LightGreen;
        public static readonly Color MidGreen;
        public static readonly Color DarkGreen;

        public static readonly Color Gold;

        /// <summary>
        /// These three are named for menu items and an overlay rather than for a hue.
        /// </summary>
        public static readonly Color MenuItemBackground;
        public static readonly Color MenuItemBorder;
        public static readonly Color OrangeTransparentOverlay;
    }
}
