/*
 * A TextCell that holds a Font and a SelectedFont as bindable properties, both set from Brand
 * values when it is constructed. Setting FontFamily or FontSize rebuilds Font from the current
 * family and size, so either change replaces whatever Font held before. SelectedFont is changed
 * only by setting it directly.
 */
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    public class CustomTextCell : TextCell
    {
        public CustomTextCell()
        {
            // The Brand fonts stay in effect until a later FontFamily or FontSize change rebuilds
            // Font.
            Font = Font.OfSize(Brand.TextCellFontFamily, Brand.TextCellFontSize);
            SelectedFont = Font.OfSize(Brand.TextCellFontFamilySelected, Brand.TextCellFontSize);
        }

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily",
            typeof(string), typeof(CustomTextCell),
            propertyChanged: OnFontFamilyChanged);

        /// <summary>
        /// Pairs the new family with the current size. Reading FontSize here may run its default
        /// creator if it was never set. A null family falls back to the system font at that size.
        /// </summary>
        private static void OnFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var size = (double) bindable.GetValue(FontSizeProperty);
            var family = (string) newValue;

            bindable.SetValue(FontProperty, family != null ? Font.OfSize(family, size) : Font.SystemFontOfSize(size));
        }

        public double FontSize
        {
            get => (double) GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize),
            typeof(double), typeof(CustomTextCell), -1d,
            propertyChanged: OnFontSizeChanged, defaultValueCreator: FontSizeDefaultValueCreator);

        /// <summary>
        /// Supplies the platform's default named size measured on a fresh TextCell, so the declared
        /// -1 default is not the value read back.
        /// </summary>
        private static object FontSizeDefaultValueCreator(BindableObject bindable)
        {
            return Device.GetNamedSize(NamedSize.Default, new TextCell());
        }

        /// <summary>
        /// Performs the same rebuild as the family handler, but reads both the size and the family
        /// from the bindable rather than from newValue.
        /// </summary>
        private static void OnFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var size = (double) bindable.GetValue(FontSizeProperty);
            var family = (string) bindable.GetValue(FontFamilyProperty);

            bindable.SetValue(FontProperty, family != null ? Font.OfSize(family, size) : Font.SystemFontOfSize(size));
        }

        /// <summary>
        /// The 16-point system font default applies only until the constructor assigns the Brand
        /// font.
        /// </summary>
        public static readonly BindableProperty FontProperty =
            BindablePropertyCreator.Create((CustomTextCell p) => p.Font, Font.SystemFontOfSize(16d));

        public static readonly BindableProperty SelectedFontProperty = BindablePropertyCreator.Create(
            (CustomTextCell p) => p.SelectedFont, Font.SystemFontOfSize(16d, FontAttributes.Bold));

        public Font Font
        {
            get => (Font) GetValue(FontProperty);
            set => SetValue(FontProperty, value);
        }

        public Font SelectedFont
        {
            get => (Font) GetValue(SelectedFontProperty);
            set => SetValue(SelectedFontProperty, value);
        }
    }
}
