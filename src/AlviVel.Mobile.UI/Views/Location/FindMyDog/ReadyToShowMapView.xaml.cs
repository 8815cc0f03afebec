/*
 * Reusable content view with compiled XAML that exposes one bindable ImageSource, so a hosting
 * page can bind the picture it shows.
 */
namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
    using AlviVel.Mobile.UI.Resources;
    using AlviVel.Mobile.UI.Services.Helpers;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadyToShowMapView : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Registered statically from a lambda that selects the ImageSource property below.
        /// </summary>
        public static BindableProperty ImageSourceProperty = BindablePropertyCreator.Create(
            (ReadyToShowMapView self) => self.ImageSource);

        #endregion

        public ReadyToShowMapView()
        {
            this.InitializeComponent();
        }

        #region Properties

        public ImageSource ImageSource
        {
            // Goes through GetValue and SetValue rather than a backing field, so bindings and
            // styles can supply and observe the value.
            get => (ImageSource)this.GetValue(ImageSourceProperty);
            set => this.SetValue(ImageSourceProperty, value);
        }
        #endregion
    }
}
