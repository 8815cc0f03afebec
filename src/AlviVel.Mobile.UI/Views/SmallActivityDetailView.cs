/*
 * Shows one activity figure as a horizontal row of a 12-by-12 image, a bold value and a
 * regular-weight unit. Each child is fed from one bindable property of this view. The constructor
 * builds the three children once and binds each to its property with this view as the binding
 * source, so a child updates whenever its property is set, whatever the view's BindingContext
 * holds. All three properties default to null.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views
{
    /// <summary>
    /// One activity figure: a marker image, the value and its unit beside it.
    /// </summary>
    public class SmallActivityDetailView : ContentView
    {
        /// <summary>
        /// The figure's text is held as a plain string, so any number formatting is done by the
        /// caller before it is set.
        /// </summary>
        public static readonly BindableProperty ActivityDetailValueProperty = BindableProperty.Create(
            nameof(ActivityDetailValue), typeof(string), typeof(SmallActivityDetailView), null);

        public static readonly BindableProperty ActivityDetailUnitProperty = BindableProperty.Create(
            nameof(ActivityDetailUnit), typeof(string), typeof(SmallActivityDetailView), null);

        public static readonly BindableProperty ActivityDetailImageSourceProperty = BindableProperty.Create(
            nameof(ActivityDetailImageSource), typeof(ImageSource), typeof(SmallActivityDetailView), null);

        public SmallActivityDetailView()
        {
            var image = new Image { WidthRequest = 12, HeightRequest = 12, VerticalOptions = LayoutOptions.Center };
            // With source set to this, the image follows this view's own property and not the
            // BindingContext, so a page's view model reaches it only through a binding set on
            // ActivityDetailImageSource itself.
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ActivityDetailImageSource), source: this));

            var value = new CustomLabel { FontFamily = Brand.UbuntuBold, TextColor = TextColours.NormalText, VerticalTextAlignment = TextAlignment.Center };
            value.SetBinding(Label.TextProperty, new Binding(nameof(ActivityDetailValue), source: this));

            var unit = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, VerticalTextAlignment = TextAlignment.Center };
            unit.SetBinding(Label.TextProperty, new Binding(nameof(ActivityDetailUnit), source: this));

            // Spacing 5 puts the same gap between the image and the value and between the value
            // and the unit.
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Children = { image, value, unit } };
        }

        public string ActivityDetailValue
        {
            get => (string)GetValue(ActivityDetailValueProperty);
            set => SetValue(ActivityDetailValueProperty, value);
        }

        public string ActivityDetailUnit
        {
            get => (string)GetValue(ActivityDetailUnitProperty);
            set => SetValue(ActivityDetailUnitProperty, value);
        }

        public ImageSource ActivityDetailImageSource
        {
            get => (ImageSource)GetValue(ActivityDetailImageSourceProperty);
            set => SetValue(ActivityDetailImageSourceProperty, value);
        }
    }
}
