using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// The app's label type, so that styles can target app labels apart from plain ones.
    /// </summary>
    public class CustomLabel : Label
    {
    }
}
