/*
 * Styles a CustomButton as a text link: transparent background, brand link color, font and size,
 * centered.
 */
using Xamarin.Forms;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.Utilities;

namespace AlviVel.Mobile.Controls
{
    public class PrimaryLink : CustomButton
    {
        public PrimaryLink()
        {
            BackgroundColor = Color.Transparent;

            TextColor = Brand.PrimaryLink;
            FontFamily = Brand.PrimaryLinkFontFamily;
            FontSize = Brand.PrimaryLinkFontSize;
            HorizontalOptions = LayoutOptions.Center;
            // The height comes from PlatformHelper.ForPlatform, which is given 20 and 40 as the
            // per-platform choices.
            HeightRequest = PlatformHelper.ForPlatform<double>(20, 40);
        }
    }
}
