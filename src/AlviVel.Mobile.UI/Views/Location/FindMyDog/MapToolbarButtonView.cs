/*
 * Shows ButtonImage centred in a 44-unit white circle. The image and the tap command are bound to
 * this view's own properties rather than to its BindingContext.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    /// <summary>
    /// A round button on the map's toolbar showing ButtonImage; tapping it runs Command.
    /// </summary>
    public class MapToolbarButtonView : ContentView
    {
        public static readonly BindableProperty ButtonImageProperty = BindableProperty.Create(
            nameof(ButtonImage), typeof(ImageSource), typeof(MapToolbarButtonView), null);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(MapToolbarButtonView), null);

        public MapToolbarButtonView()
        {
            var image = new Image { WidthRequest = 24, HeightRequest = 24, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ButtonImage), source: this));

            // A corner radius of half the 44 width and height makes the frame a circle, and zero
            // padding leaves the 24-unit image centred inside it.
            Content = new Frame
            {
                WidthRequest = 44,
                HeightRequest = 44,
                CornerRadius = 22,
                Padding = 0,
                HasShadow = false,
                BackgroundColor = Colours.White,
                Content = image
            };

            // The recognizer is on the view itself, so a tap anywhere on it runs Command, and with
            // no Command set the tap does nothing.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
            GestureRecognizers.Add(tapGesture);
        }

        public ImageSource ButtonImage
        {
            get => (ImageSource)GetValue(ButtonImageProperty);
            set => SetValue(ButtonImageProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
