using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// The app's button type, so that styles can target app buttons apart from plain ones.
    /// </summary>
    public class CustomButton : Button
    {
    }
}
