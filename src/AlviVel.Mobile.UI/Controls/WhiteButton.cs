/*
 * A CustomButton preset with a white background, corner radius 22 and 30-unit side margins.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    public class WhiteButton : CustomButton
    {
        public WhiteButton()
        {
            CornerRadius = 22;
            BackgroundColor = Color.White;
            Margin = new Thickness(30, 0, 30, 0);
        }
    }
}
