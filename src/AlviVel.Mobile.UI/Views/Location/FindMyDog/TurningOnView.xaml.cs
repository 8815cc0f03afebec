/*
 * A reusable Xamarin.Forms view that gets its image, an info-toggle command and an info-visibility
 * flag from bindings set by the page that hosts it. Each public property is a thin wrapper that
 * reads and writes through GetValue and SetValue on its static BindableProperty, so bindings and
 * direct assignments share one stored value.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TurningOnView : ContentView
    {
        public TurningOnView()
        {
            // Loads the XAML compiled for this view, so the controls it declares are available
            // only after this call.
            InitializeComponent();
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// OneWay sends values only from the binding source into this view, so setting ImageSource
        /// here never updates the source.
        /// </summary>
        public static BindableProperty ImageSourceProperty = BindablePropertyCreator.Create<TurningOnView, ImageSource>(
            self => self.ImageSource,
            defaultBindingMode: BindingMode.OneWay);

        public ICommand ToggleInfoCommand
        {
            get => (ICommand) GetValue(ToggleInfoCommandProperty);
            set => SetValue(ToggleInfoCommandProperty, value);
        }

        public static BindableProperty ToggleInfoCommandProperty = BindablePropertyCreator.Create<TurningOnView, ICommand>(
            self => self.ToggleInfoCommand,
            defaultBindingMode: BindingMode.OneWay);

        public bool ShowingInfo
        {
            get => (bool) GetValue(ShowingInfoProperty);
            set => SetValue(ShowingInfoProperty, value);
        }

        public static BindableProperty ShowingInfoProperty = BindablePropertyCreator.Create<TurningOnView, bool>(
            self => self.ShowingInfo,
            false,
            defaultBindingMode: BindingMode.OneWay);
    }
}
