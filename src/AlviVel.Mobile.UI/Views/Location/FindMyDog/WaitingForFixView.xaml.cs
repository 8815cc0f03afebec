/*
 * Declares a content view with compiled XAML that exposes an image, a command for toggling info,
 * and a flag for whether info is shown, each as a one-way bindable property that a parent can set
 * through bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitingForFixView : ContentView
    {
        /// <summary>
        /// Each property is created through a helper that takes a lambda pointing at the matching
        /// wrapper property, plus a default value and a binding mode; the command and image default
        /// to null, the flag to false.
        /// </summary>
        public static BindableProperty ToggleInfoCommandProperty = BindablePropertyCreator.Create<WaitingForFixView, ICommand>(self => self.ToggleInfoCommand, null, BindingMode.OneWay);
        public static BindableProperty ImageSourceProperty = BindablePropertyCreator.Create<WaitingForFixView, ImageSource>(self => self.ImageSource, null, BindingMode.OneWay);
        public static BindableProperty ShowingInfoProperty = BindablePropertyCreator.Create<WaitingForFixView, bool>(self => self.ShowingInfo, false, BindingMode.OneWay);

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public ICommand ToggleInfoCommand
        {
            get => (ICommand)GetValue(ToggleInfoCommandProperty);
            set => SetValue(ToggleInfoCommandProperty, value);
        }

        public bool ShowingInfo
        {
            get => (bool)GetValue(ShowingInfoProperty);
            set => SetValue(ShowingInfoProperty, value);
        }

        public WaitingForFixView()
        {
            // Loads the compiled XAML, so the view's elements exist only after this call.
            InitializeComponent();
        }
    }
}
