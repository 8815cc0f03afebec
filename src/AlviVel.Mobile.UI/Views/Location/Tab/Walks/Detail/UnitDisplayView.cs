/*
 * A small centred column of icon, value and unit, bound to this view's Icon, Value and Unit
 * properties with the view as the source. Value and Unit are plain strings, so any number
 * formatting and unit conversion is done by whoever sets them.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Detail
{
    /// <summary>
    /// One figure of a walk: an icon, the value, and the unit under it.
    /// </summary>
    public class UnitDisplayView : ContentView
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create(
            nameof(Icon), typeof(ImageSource), typeof(UnitDisplayView), null);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value), typeof(string), typeof(UnitDisplayView), null);

        public static readonly BindableProperty UnitProperty = BindableProperty.Create(
            nameof(Unit), typeof(string), typeof(UnitDisplayView), null);

        public UnitDisplayView()
        {
            // Only the height is fixed, at 24 units; the width follows from the image.
            var icon = new Image { HeightRequest = 24, HorizontalOptions = LayoutOptions.Center };
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(Icon), source: this));

            // The value is set in 20-point bold above the unit in 12-point regular, so the figure
            // stands out over its unit.
            var value = new CustomLabel { FontFamily = Brand.UbuntuBold, FontSize = 20, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center };
            value.SetBinding(Label.TextProperty, new Binding(nameof(Value), source: this));

            var unit = new CustomLabel { FontFamily = Brand.UbuntuRegular, FontSize = 12, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center };
            unit.SetBinding(Label.TextProperty, new Binding(nameof(Unit), source: this));

            // A spacing of 2 keeps the three parts close together as one figure.
            Content = new StackLayout { Spacing = 2, Children = { icon, value, unit } };
        }

        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string Unit
        {
            get => (string)GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }
    }
}
