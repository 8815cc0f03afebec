using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// The app's label type, so that styles can target app labels apart from plain ones.
    /// </summary>
    public class CustomLabel : Label
    {
        /// <summary>
        /// Whether the renderer may scale the font with the phone's text size setting.
        /// </summary>
        public static readonly BindableProperty IsFontScalableProperty = BindableProperty.Create(
            nameof(IsFontScalable),
            typeof(bool),
            typeof(CustomLabel),
            true);

        public bool IsFontScalable
        {
            get => (bool)GetValue(IsFontScalableProperty);
            set => SetValue(IsFontScalableProperty, value);
        }
    }
}
