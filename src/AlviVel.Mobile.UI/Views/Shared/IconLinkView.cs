/*
 * A Frame that acts as a button. Its content is a one-cell Grid in which a centred label and a
 * right-hand icon overlap, and a tap gesture on the whole frame runs the bound TappedCommand.
 * Text, colour, font family, icon file and icon size are bindable properties, wired to the
 * children in the constructor with the view as the binding source, so they can be set in any
 * order. The icon is hidden whenever Icon is null or empty, through a private converter.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Shared
{
    /// <summary>
    /// A framed link button: centred text with an optional icon at its right. Tapping it runs
    /// TappedCommand. Its colours come from the link button styles in Theme/Library.
    /// </summary>
    public class IconLinkView : Frame
    {
        /// <summary>
        /// Bound to the tap gesture's Command, so a command replaced later takes effect on the next
        /// tap without the gesture being added again.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(
            nameof(TappedCommand), typeof(ICommand), typeof(IconLinkView), null);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(IconLinkView), null);

        public static readonly BindableProperty IconProperty = BindableProperty.Create(
            nameof(Icon), typeof(string), typeof(IconLinkView), null);

        public static readonly BindableProperty IconSizeProperty = BindableProperty.Create(
            nameof(IconSize), typeof(double), typeof(IconLinkView), 22d);

        public static readonly BindableProperty TextColourProperty = BindableProperty.Create(
            nameof(TextColour), typeof(Color), typeof(IconLinkView), Color.White);

        /// <summary>
        /// Defaults to the brand's link font; setting another family overrides it for one link.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(
            nameof(FontFamily), typeof(string), typeof(IconLinkView), Brand.IconLinkFontFamily);

        public IconLinkView()
        {
            // A fixed 10 units on every side between the frame's border and its content.
            Padding = new Thickness(10);
            HasShadow = false;

            var label = new CustomLabel
            {
                FontSize = Brand.IconLinkFontSize,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColour), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));

            // End alignment with a 10-unit right margin places the icon at the right edge, in the
            // same cell as the label.
            var icon = new Image { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 0, 10, 0) };
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(Icon), source: this));
            icon.SetBinding(WidthRequestProperty, new Binding(nameof(IconSize), source: this));
            icon.SetBinding(HeightRequestProperty, new Binding(nameof(IconSize), source: this));
            // HasTextConverter turns both null and empty into false, so no empty icon box is shown
            // when no file is given.
            icon.SetBinding(IsVisibleProperty, new Binding(nameof(Icon), source: this, converter: new HasTextConverter()));

            // Both children go into row 0, column 0. The label therefore stays centred across the
            // full width, and the icon is drawn over it at the right instead of pushing the text
            // aside.
            Content = new Grid { Children = { label, icon } };

            // Attached to the frame rather than the label, so a tap anywhere inside the padding
            // also runs the command.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(TappedCommand), source: this));
            GestureRecognizers.Add(tapGesture);
        }

        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Image file of the icon; none is shown when empty.
        /// </summary>
        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public Color TextColour
        {
            get => (Color)GetValue(TextColourProperty);
            set => SetValue(TextColourProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// Maps any non-empty string to true and everything else, including values that are not
        /// strings, to false.
        /// </summary>
        private class HasTextConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
                !string.IsNullOrEmpty(value as string);

            /// <summary>
            /// Only Convert is used by the visibility binding here; this throws
            /// NotSupportedException if it is ever called.
            /// </summary>
            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
                throw new System.NotSupportedException();
        }
    }
}
