/*
 * A centred column of picture, paragraph and white rounded button, each bound with this view as
 * the source to ImageSource, Text, ButtonText and ButtonTappedCommand. The view adds no handling
 * of its own: the tap goes straight to the bound command. A parent gives each section its own
 * action by binding a different command.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Monitor
{
    /// <summary>
    /// One section of the "what changed after the fetch" page: a monitor picture, a paragraph,
    /// and a button that runs ButtonTappedCommand.
    /// </summary>
    public class FetchDataChangedSectionView : ContentView
    {
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(FetchDataChangedSectionView), null);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(FetchDataChangedSectionView), null);
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(FetchDataChangedSectionView), null);
        public static readonly BindableProperty ButtonTappedCommandProperty = BindableProperty.Create(nameof(ButtonTappedCommand), typeof(ICommand), typeof(FetchDataChangedSectionView), null);

        public FetchDataChangedSectionView()
        {
            var image = new Image { HeightRequest = 90, Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Center };
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageSource), source: this));

            var text = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            text.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

            // The background, text colour and corner radius are fixed here; only the button's text
            // and command are bindable.
            var button = new CustomButton { BackgroundColor = Colours.White, TextColor = Colours.PPOrange, CornerRadius = 19 };
            button.SetBinding(Button.TextProperty, new Binding(nameof(ButtonText), source: this));
            // As with any Xamarin.Forms button, a bound command's CanExecute also enables or
            // disables the button. With no command set, tapping does nothing.
            button.SetBinding(Button.CommandProperty, new Binding(nameof(ButtonTappedCommand), source: this));

            Content = new StackLayout { Spacing = 15, Children = { image, text, button } };
        }

        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string ButtonText { get => (string)GetValue(ButtonTextProperty); set => SetValue(ButtonTextProperty, value); }
        public ICommand ButtonTappedCommand { get => (ICommand)GetValue(ButtonTappedCommandProperty); set => SetValue(ButtonTappedCommandProperty, value); }
    }
}
