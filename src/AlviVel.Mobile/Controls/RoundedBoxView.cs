using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    /// <summary>
    /// A box whose corners are rounded by the CornerRadius it inherits from BoxView.
    /// </summary>
    public class RoundedBoxView : BoxView
    {
    }
}
