/*
 * Extends Label with a float LineHeight that defaults to 0 and an AdjustFontSizeToFit flag that
 * defaults to false. The class stores both values and applies neither itself.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Controls
{
    public class AutoFitLabel : Label
    {
        /// <summary>
        /// These properties are registered by string name, so each name passed here must match its
        /// CLR property below.
        /// </summary>
        public static readonly BindableProperty LineHeightProperty = BindableProperty.Create("LineHeight",
            typeof(float), typeof(AutoFitLabel), 0f);

        public static readonly BindableProperty AdjustFontSizeToFitProperty = BindableProperty.Create("AdjustFontSizeToFit",
            typeof(bool), typeof(AutoFitLabel), false);

        public float LineHeight
        {
            get => (float)GetValue(LineHeightProperty);
            set => SetValue(LineHeightProperty, value);
        }

        public bool AdjustFontSizeToFit
        {
            get => (bool)GetValue(AdjustFontSizeToFitProperty);
            set => SetValue(AdjustFontSizeToFitProperty, value);
        }
    }
}
