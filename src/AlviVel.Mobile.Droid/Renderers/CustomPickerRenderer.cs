/*
 * Renders a CustomPicker on Android by restyling the native view that PickerRenderer creates.
 * Setup happens when the renderer gets an element with no previous one: it removes the native
 * background, centers the text when asked, applies text color, font size and the hidden-text
 * state, and turns scrollbars off. Later changes to the font properties, HideSelectedText or
 * SelectedItem are handled here and re-run the matching update method.
 */
using Android.Content;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;

namespace AlviVel.Mobile.Droid.Renderers
{
    public class CustomPickerRenderer : PickerRenderer
    {
        public CustomPickerRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            // Setup runs only when there was no previous element, so a swap from one element to
            // another keeps the native styling already applied.
            if (e.OldElement != null)
                return;

            Control.Background = null;

            if (Element is CustomPicker customPicker
                && customPicker.HorizontalTextAlignment == TextAlignment.Center)
            {
                Control.Gravity = Android.Views.GravityFlags.CenterHorizontal;
            }

            Control.SetTextColor(ColorExtensions.ToAndroid(((CustomPicker)Element).TextColor));
            UpdateFont();
            // Runs after SetTextColor so that, when HideSelectedText is true, the transparent
            // color replaces the configured TextColor rather than being overwritten by it.
            UpdateSelectedTextDisplayStatus();

            Control.VerticalScrollBarEnabled = false;
            Control.HorizontalScrollBarEnabled = false;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == CustomPicker.FontFamilyProperty.PropertyName
                || e.PropertyName == CustomPicker.FontSizeProperty.PropertyName)
            {
                this.UpdateFont();

                // The handled properties return without calling the base handler, so
                // PickerRenderer does not process these changes itself.
                return;
            }
            
            if (e.PropertyName == CustomPicker.HideSelectedTextProperty.PropertyName
                || e.PropertyName == Xamarin.Forms.Picker.SelectedItemProperty.PropertyName)
            {
                this.UpdateSelectedTextDisplayStatus();

                return;
            }
            
            base.OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// Update the font setting for CustomPicker.
        /// </summary>
        private void UpdateFont()
        {
            try
            {
                string fontFamily = ((CustomPicker)Element).FontFamily;
                double fontSize = ((CustomPicker)Element).FontSize;

                Font font = Font.OfSize(fontFamily, fontSize);

                // Font.OfSize and ToScaledPixel turn the Forms family and size into the scaled
                // value for the native TextSize; any exception is swallowed, so the previous text
                // size stays.
                Control.TextSize = FontExtensions.ToScaledPixel(font);
            }
            catch
            {
                // NOP
            }
        }

        /// <summary>
        /// Updates the status whether to show SelectedText of CustomPicker.
        /// </summary>
        private void UpdateSelectedTextDisplayStatus()
        {
            if(((CustomPicker)Element).HideSelectedText)
            {
                Control.SetTextColor(Color.Transparent.ToAndroid());
            }
        }
    }
}
