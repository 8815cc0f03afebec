/*
 * Reusable content view with compiled XAML that exposes one bindable ImageSource, held as a string
 * rather than an ImageSource object, for a hosting page to bind.
 */
namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
    using AlviVel.Mobile.UI.Resources;
    using AlviVel.Mobile.UI.Services.Helpers;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusIndicatorView : ContentView
    {
        #region Bindable Properties

        public static BindableProperty ImageSourceProperty = BindablePropertyCreator.Create(
            (StatusIndicatorView self) => self.ImageSource);

        #endregion

        public StatusIndicatorView()
        {
            // Builds the child elements declared in the XAML, so it must run before they are used.
            this.InitializeComponent();
        }

        #region Properties

        public string ImageSource
        {
            // Values pass through GetValue and SetValue so bindings can drive them, and the getter
            // casts the stored value back to string.
            get => (string)this.GetValue(ImageSourceProperty);
            set => this.SetValue(ImageSourceProperty, value);
        }
        #endregion
    }
}
