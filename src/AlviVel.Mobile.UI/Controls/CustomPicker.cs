/*
 * Extends the Xamarin.Forms Picker with bindable properties for font family, font size,
 * placeholder colour, an obsolete Font value and a flag for hiding the selected text. Only the
 * placeholder colour acts in this code: each SelectedIndex change recolours the text. Index 0 gets
 * PlaceholderColour, and any other index gets back the TextColor captured before the first
 * recolouring.
 */
using System;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    public partial class CustomPicker : Picker
    {
        /// <summary>
        /// The owner type is registered as Picker rather than CustomPicker, and with no default the
        /// value stays null until set.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily),
            typeof(string), typeof(Picker));

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Picker), -1d);

        /// <summary>
        /// Defaults to Colours.LightGrey, so placeholder recolouring is active unless this is set
        /// to default(Color).
        /// </summary>
        public static readonly BindableProperty PlaceholderColourProperty = BindableProperty.Create(
            nameof(PlaceholderColour), typeof(Color), typeof(Picker), Colours.LightGrey);

        [Obsolete]
        public static readonly BindableProperty FontProperty =
            BindablePropertyCreator.Create((CustomPicker p) => p.Font);

        public static readonly BindableProperty HideSelectedTextProperty = BindableProperty.Create(
            nameof(HideSelectedText), typeof(bool), typeof(Picker));

        /// <summary>
        /// Holds default(Color) until the first selection of index 0 captures TextColor. It is
        /// never refreshed afterwards, so a TextColor set later is overwritten by this value on the
        /// next selection other than index 0.
        /// </summary>
        private Color selectedItemTextColor;

        public string FontFamily
        {
            get => (string) GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// XAML values pass through FontSizeConverter, so named sizes are accepted as well as
        /// numbers.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double) GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public Color PlaceholderColour
        {
            get => (Color) GetValue(PlaceholderColourProperty);
            set => SetValue(PlaceholderColourProperty, value);
        }

        [Obsolete]
        public Font Font
        {
            get => (Font) GetValue(FontProperty);
            set => SetValue(FontProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // Placeholder styling applies only when PlaceholderColour is non-default; setting it
            // to default(Color) leaves TextColor untouched on every selection change.
            if (propertyName == "SelectedIndex" && PlaceholderColour != default(Color))
            {
                // Index 0 is treated as the placeholder entry, whatever its text.
                if (SelectedIndex == 0)
                {
                    // Captures the caller's colour once, before the first overwrite, so a later
                    // real selection can restore it instead of keeping the placeholder colour.
                    if (selectedItemTextColor == default(Color))
                        selectedItemTextColor = TextColor;

                    TextColor = PlaceholderColour;
                }
                else if (selectedItemTextColor != default(Color))
                {
                    // For example, with TextColor black, selecting index 0 captures black and
                    // shows LightGrey, and then selecting index 2 restores black.
                    TextColor = selectedItemTextColor;
                }
            }

            // The base call comes after the recolouring, so SelectedIndex change listeners already
            // see the updated TextColor.
            base.OnPropertyChanged(propertyName);
        }

        public bool HideSelectedText
        {
            get => (bool) GetValue(HideSelectedTextProperty);
            set => SetValue(HideSelectedTextProperty, value);
        }
    }
}
