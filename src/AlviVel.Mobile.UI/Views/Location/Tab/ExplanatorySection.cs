/*
 * A centred picture above a centred paragraph, each bound to one of this view's properties with
 * the view itself as the source. ImageHeight sets only the picture's requested height, and
 * AspectFit scales the picture to fit within it.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.Tab
{
    /// <summary>
    /// One step of an explanation: a picture above a paragraph.
    /// </summary>
    public class ExplanatorySection : ContentView
    {
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(
            nameof(Image), typeof(ImageSource), typeof(ExplanatorySection), null);

        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(
            nameof(ImageHeight), typeof(double), typeof(ExplanatorySection), 80d);

        public static readonly BindableProperty MessageProperty = BindableProperty.Create(
            nameof(Message), typeof(string), typeof(ExplanatorySection), null);

        public ExplanatorySection()
        {
            // The type is written in full because the view's own Image property hides the
            // Xamarin.Forms Image type inside this class.
            var image = new Xamarin.Forms.Image { Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Center };
            image.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(Image), source: this));
            // Defaults to 80 units. Only the height is requested; the width follows from AspectFit
            // and the centred layout.
            image.SetBinding(HeightRequestProperty, new Binding(nameof(ImageHeight), source: this));

            var message = new CustomLabel
            {
                FontFamily = Brand.UbuntuRegular,
                TextColor = TextColours.ReversedNormalText,
                HorizontalTextAlignment = TextAlignment.Center
            };
            message.SetBinding(Label.TextProperty, new Binding(nameof(Message), source: this));

            // 15 units of spacing separate the picture from the text. There is no padding, so the
            // parent decides the margins.
            Content = new StackLayout { Spacing = 15, Children = { image, message } };
        }

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }
    }
}
