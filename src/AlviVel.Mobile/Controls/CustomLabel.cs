/*
 * Adds a bindable float LineHeight to the label with a default of 0. The property only stores the
 * value, so any effect on text spacing depends on the code that reads it.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CustomLabel : Label
    {
        public static readonly BindableProperty LineHeightProperty = BindableProperty.Create(nameof(LineHeight), typeof(float),
            typeof(CustomLabel), default(float));
        
        public float LineHeight
        {
            get => (float)GetValue(LineHeightProperty);
            set => SetValue(LineHeightProperty, value);
        }
    }
}
