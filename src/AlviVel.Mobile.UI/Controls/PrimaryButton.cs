/*
 * Sets the button's shape, size, alignment, colours and font in the constructor as local values,
 * so any of these that are set in XAML override them.
 */
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A rounded, centred call-to-action button in the brand colours.
    /// </summary>
    public class PrimaryButton : CustomButton
    {
        public PrimaryButton()
        {
            CornerRadius = 22;
            WidthRequest = 270;
            HorizontalOptions = LayoutOptions.Center;
            BackgroundColor = Brand.PrimaryButton;
            TextColor = Color.White;
            FontFamily = Brand.PrimaryButtonFontFamily;
            FontSize = Brand.PrimaryButtonFontSize;
        }
    }
}
