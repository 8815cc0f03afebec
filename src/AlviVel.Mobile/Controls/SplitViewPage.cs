using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    /// <summary>
    /// Shows its flyout and detail pages side by side at all times rather than sliding the flyout
    /// over the detail, so the flyout cannot be swiped away.
    /// </summary>
    public class SplitViewPage : FlyoutPage
    {
        public SplitViewPage()
        {
            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Split;
            IsGestureEnabled = false;
        }
    }
}
