/*
 * Builds the colour palette from hex RGB strings in a static constructor, which runs before any
 * Colours member is first used. The last three colours are derived from earlier ones, so their
 * assignments must stay below those colours.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme
{
    public static partial class Colours
    {
        static Colours()
        {
            // Six-digit hex strings give fully opaque colours, with alpha 1.0.
            White = Color.FromHex("#FFFFFF");
            VeryLightGrey = Color.FromHex("#F6F6F8");
            LightGrey = Color.FromHex("#CCCCCC");
            MidGrey = Color.FromHex("#888888");
            DarkGrey = Color.FromHex("#555555");
            VeryDarkGrey = Color.FromHex("#333333");
            Black = Color.FromHex("#000000");

            VeryLightOrange = Color.FromHex("#FFEAE6");
            LightOrange = Color.FromHex("#FFAB99");
            PPOrange = Color.FromHex("#E45E41");
            DarkOrange = Color.FromHex("#99351F");

            VeryLightBlue = Color.FromHex("#E0EAFE");
            LightBlue = Color.FromHex("#98BCFE");
            MidBlue = Color.FromHex("#4B82EB");
            DarkBlue = Color.FromHex("#1144A6");

            VeryLightGreen = Color.FromHex("#E6FFF6");
            LightGreen = Color.FromHex("#99FFDC");
            MidGreen = Color.FromHex("#42E3A6");
            DarkGreen = Color.FromHex("#0F9963");

            Gold = Color.FromHex("#FFAA00");

            // MultiplyAlpha scales opaque black's alpha from 1.0 to 0.07, so only a faint tint
            // covers what lies behind.
            MenuItemBackground = Black.MultiplyAlpha(0.07);
            MenuItemBorder = White.MultiplyAlpha(0.7);

            // Needs PPOrange assigned above. An alpha of 0.7 lets 30% of the content beneath show
            // through.
            OrangeTransparentOverlay = PPOrange.MultiplyAlpha(0.7);
        }
    }
}
