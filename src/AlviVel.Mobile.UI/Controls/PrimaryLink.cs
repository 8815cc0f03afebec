using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A button drawn as a centred text link.
    /// </summary>
    public class PrimaryLink : CustomButton
    {
        public PrimaryLink()
        {
            BackgroundColor = Color.Transparent;
            BorderColor = Color.Transparent;
            TextColor = Brand.DarkOrange;
            HorizontalOptions = LayoutOptions.Center;
        }
    }
}
