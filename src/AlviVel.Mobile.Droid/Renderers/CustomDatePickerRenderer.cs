/*
 * Styles the native text field of a CustomDatePicker: no background, centred black text, a font
 * size built from the element's family and size, and transparent text when HideSelectedText is
 * set. Font changes go to UpdateFont, and hide-flag or date changes go to
 * UpdateSelectedTextDisplayStatus. A date change is passed to the base renderer first, so the
 * shown text is refreshed before the colour is checked.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class CustomDatePickerRenderer : DatePickerRenderer
    {
        public CustomDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null) return;

            Control.Background = null;
            Control.Gravity = GravityFlags.Center;
            Control.SetTextColor(new global::Android.Graphics.Color(0, 0, 0));

            UpdateFont();
            UpdateSelectedTextDisplayStatus();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CustomDatePicker.FontFamilyProperty.PropertyName || e.PropertyName == CustomDatePicker.FontSizeProperty.PropertyName)
            {
                UpdateFont();
            }

            else if (e.PropertyName == CustomDatePicker.HideSelectedTextProperty.PropertyName || e.PropertyName == DatePicker.DateProperty.PropertyName)
            {
                // Only Date changes reach the base handler here; a HideSelectedText change is
                // handled entirely in this renderer.
                if (e.PropertyName == DatePicker.DateProperty.PropertyName)
                    base.OnElementPropertyChanged(sender, e);

                UpdateSelectedTextDisplayStatus();
            }

            else
            {
                base.OnElementPropertyChanged(sender, e);
            }
        }

        private void UpdateFont()
        {
            // Any exception while building the font is swallowed, and the previous text size stays
            // in place.
            try
            {
                var fontFamily = ((CustomDatePicker)Element).FontFamily;
                var fontSize = ((CustomDatePicker)Element).FontSize;

                var font = Font.OfSize(fontFamily, fontSize);
                this.Control.TextSize = font.ToScaledPixel();
            }
            catch
            {
            }
        }

        private void UpdateSelectedTextDisplayStatus()
        {
            // Only the hidden case sets a colour; when the flag is false, the current text colour
            // is left as it is.
            if (((CustomDatePicker)Element).HideSelectedText)
            {
                Control.SetTextColor(Xamarin.Forms.Color.Transparent.ToAndroid());
            }
        }
    }
}
