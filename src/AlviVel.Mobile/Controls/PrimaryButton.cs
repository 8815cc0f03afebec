/*
 * Presets a CustomButton as the main call-to-action: rounded corners, a requested width of 270,
 * centered, with white text on the brand color in the brand font and size.
 */
using Xamarin.Forms;
using AlviVel.Mobile.Theme;
using AlviVel.Mobile.Utilities;

namespace AlviVel.Mobile.Controls
{
    public class PrimaryButton : CustomButton
    {
        public PrimaryButton()
        {
            CornerRadius = 22;
            WidthRequest = 270;
            // Only iOS gets a fixed height of 50; on other platforms this constructor leaves the
            // height alone.
            if (PlatformHelper.IsIOS)
            {
                HeightRequest = 50;
            }
            HorizontalOptions = LayoutOptions.Center;
            BackgroundColor = Brand.PrimaryButton;
            TextColor = Color.White;
            FontFamily = Brand.PrimaryButtonFontFamily;
            FontSize = Brand.PrimaryButtonFontSize;
        }
    }
}
