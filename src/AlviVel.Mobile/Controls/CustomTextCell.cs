using Xamarin.Forms;
using AlviVel.Mobile.Theme;

namespace AlviVel.Mobile.Controls
{
    public class CustomTextCell : TextCell
    {
        //
        // Summary:
        //     BindableProperty for the Controls.CustomTextCell.FontFamily property.
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily", typeof(string), typeof(Controls.CustomTextCell), default(string), BindingMode.TwoWay, null, OnFontFamilyChanged);
        //
        // Summary:
        //     BindableProperty for the Controls.CustomTextCell.FontSize property.
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(Controls.CustomTextCell), -1.0, BindingMode.TwoWay, null, OnFontSizeChanged, null, null, defaultValueCreator: FontSizeDefaultValueCreator);
        //
        // Summary:
        //     BindableProperty for the Controls.CustomTextCell.Font property.
        public static readonly BindableProperty FontProperty = BindableProperty.Create((CustomTextCell w) => w.Font, Font.SystemFontOfSize(16), BindingMode.TwoWay);
        //
        // Summary:
        //     BindableProperty for the Controls.CustomTextCell.SelectedFont property.
        public static readonly BindableProperty SelectedFontProperty = BindableProperty.Create((CustomTextCell c) => c.SelectedFont, Font.SystemFontOfSize(16, FontAttributes.Bold), BindingMode.TwoWay);

        /// <summary>
        /// These override the static 16-point defaults. FontFamily stays null and FontSize keeps
        /// its named default, so those two properties do not reflect the Brand font.
        /// </summary>
        public CustomTextCell()
        {
            Font = Font.OfSize(Brand.TextCellFontFamily, Brand.TextCellFontSize);
            SelectedFont = Font.OfSize(Brand.TextCellFontFamilySelected, Brand.TextCellFontSize);
        }

        private static void OnFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // If FontSize was never set, this read runs FontSizeDefaultValueCreator.
            double arg = (double)bindable.GetValue(FontSizeProperty);
            string fontFamily = (string)newValue;
            bindable.SetValue(FontProperty, (fontFamily == null) ? Font.SystemFontOfSize(arg) : Font.OfSize(fontFamily, arg));
        }

        //
        // Summary:
        //     Gets or sets the font size for the TextCell.
        //
        // Value:
        //     The font size for the TextCell.
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets the font preference for this TextCell.
        //
        // Value:
        //     The default font for this TextCell.
        public Font Font
        {
            get { return (Font)GetValue(FontProperty); }
            set { SetValue(FontProperty, value); }
        }
        //
        // Summary:
        //     Gets or sets the font preference for this TextCell when selected.
        //
        // Value:
        //     The font used when this TextCell is selected.
        public Font SelectedFont
        {
            get { return (Font)GetValue(SelectedFontProperty); }
            set { SetValue(SelectedFontProperty, value); }
        }

        /// <summary>
        /// Uses the platform's default named size for a TextCell, built from a fresh TextCell.
        /// </summary>
        private static object FontSizeDefaultValueCreator(BindableObject bindable)
        {
            return Device.GetNamedSize(NamedSize.Default, new TextCell());
        }

        private static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Reads the stored value rather than newValue; both hold the same size here.
            double arg = (double)bindable.GetValue(FontSizeProperty);
            string fontFamily = (string)bindable.GetValue(FontFamilyProperty);
            bindable.SetValue(FontProperty, (fontFamily == null) ? Font.SystemFontOfSize(arg) : Font.OfSize(fontFamily, arg));
        }
    }
}
