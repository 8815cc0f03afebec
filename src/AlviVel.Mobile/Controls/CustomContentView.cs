/*
 * Gesture-aware content view that adds a bindable float CornerRadius, which defaults to 0.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class CustomContentView : MR.Gestures.ContentView
    {
        /// <summary>
        /// The registered property name comes from the lambda, CornerRadius, and not from this
        /// field's spelling.
        /// </summary>
        public static readonly BindableProperty CornerRaidusProperty =
            BindableProperty.Create<CustomContentView, float>(x => x.CornerRadius, 0);

        public float CornerRadius
        {
            get => (float)GetValue(CornerRaidusProperty);
            set => SetValue(CornerRaidusProperty, value);
        }
    }
}
