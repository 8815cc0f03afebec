using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A box with rounded corners (set through CornerRadius).
    /// </summary>
    public class RoundedBoxView : BoxView
    {
    }
}
