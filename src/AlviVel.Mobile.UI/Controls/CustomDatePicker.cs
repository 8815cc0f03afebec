using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A date picker whose renderer can hide the chosen date's text, for pickers that show the
    /// date elsewhere.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
        public static readonly BindableProperty HideSelectedTextProperty = BindableProperty.Create(
            nameof(HideSelectedText),
            typeof(bool),
            typeof(CustomDatePicker),
            false);

        public bool HideSelectedText
        {
            get => (bool)GetValue(HideSelectedTextProperty);
            set => SetValue(HideSelectedTextProperty, value);
        }
    }
}
