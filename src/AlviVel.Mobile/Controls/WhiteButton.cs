/*
 * Sets up a CustomButton with a white background, a corner radius of 22 and side margins of 30.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class WhiteButton : CustomButton
    {
        public WhiteButton()
        {
            CornerRadius = 22;
            BackgroundColor = Color.White;
            Margin = new Thickness(30,0,30,0);
        }
    }
}
