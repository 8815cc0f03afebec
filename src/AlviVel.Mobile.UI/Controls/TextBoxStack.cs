/*
 * A StackLayout subtype that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    public class TextBoxStack : StackLayout
    {
        public TextBoxStack()
        {
        }
    }
}
