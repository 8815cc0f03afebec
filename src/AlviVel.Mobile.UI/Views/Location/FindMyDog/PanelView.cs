/*
 * Lays out a centred vertical stack of title, indicator image, heading and subheading. Each part
 * is bound to one of this view's bindable properties, with the view itself as the binding source,
 * so setting Title, IndicatorImageSource, Heading or Subheading from code or XAML updates the
 * matching child straight away. Nothing is stored beyond the bindable properties, and the
 * constructor wires every binding first, so the properties may be set in any order, before or
 * after the view is shown.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    /// <summary>
    /// A status panel of the dog finder: an optional title, an indicator image, a heading and a
    /// subheading.
    /// </summary>
    public class PanelView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title), typeof(string), typeof(PanelView), null);

        public static readonly BindableProperty IndicatorImageSourceProperty = BindableProperty.Create(
            nameof(IndicatorImageSource), typeof(ImageSource), typeof(PanelView), null);

        public static readonly BindableProperty HeadingProperty = BindableProperty.Create(
            nameof(Heading), typeof(string), typeof(PanelView), null);

        public static readonly BindableProperty SubheadingProperty = BindableProperty.Create(
            nameof(Subheading), typeof(string), typeof(PanelView), null);

        public PanelView()
        {
            var title = new CustomLabel { FontFamily = Brand.UbuntuBold, FontSize = 20, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            // The title row's visibility is bound to Title through IsNotNullConverter, so a panel
            // can show no title row at all.
            title.SetBinding(IsVisibleProperty, new Binding(nameof(Title), source: this, converter: new Converters.IsNotNullConverter()));

            // The height is fixed at 130 units, and AspectFit scales the indicator inside that
            // height without cropping, whatever size the source is.
            var image = new Image { HeightRequest = 130, Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Center };
            image.SetBinding(Image.SourceProperty, new Binding(nameof(IndicatorImageSource), source: this));

            var heading = new CustomLabel { FontFamily = Brand.UbuntuBold, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            heading.SetBinding(Label.TextProperty, new Binding(nameof(Heading), source: this));

            var subheading = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            subheading.SetBinding(Label.TextProperty, new Binding(nameof(Subheading), source: this));

            // The order of Children is the top-to-bottom order on screen. The 40 units of side
            // padding and 20 above and below keep the centred text away from the panel's edges.
            Content = new StackLayout { Spacing = 15, Padding = new Thickness(40, 20), Children = { title, image, heading, subheading } };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ImageSource IndicatorImageSource
        {
            get => (ImageSource)GetValue(IndicatorImageSourceProperty);
            set => SetValue(IndicatorImageSourceProperty, value);
        }

        public string Heading
        {
            get => (string)GetValue(HeadingProperty);
            set => SetValue(HeadingProperty, value);
        }

        public string Subheading
        {
            get => (string)GetValue(SubheadingProperty);
            set => SetValue(SubheadingProperty, value);
        }
    }
}
