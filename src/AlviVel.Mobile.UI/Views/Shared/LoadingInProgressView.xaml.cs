using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Shared
{
    /// <summary>
    /// Represents a stand alone loading spinner view
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingInProgressView : ContentView
    {
        /// <summary>
        /// The XAML binds the spinner's Color to this property by the MainView reference, so the
        /// indicator shows Brand.DarkGrey until a caller sets another colour.
        /// </summary>
        public static BindableProperty ProgressIndicatorColourProperty = BindablePropertyCreator.Create<LoadingInProgressView, Color>(self => self.ProgressIndicatorColour, Brand.DarkGrey, BindingMode.OneWay);

        public LoadingInProgressView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the colour of the loading spinner
        /// </summary>
        public Color ProgressIndicatorColour { get => (Color)GetValue(ProgressIndicatorColourProperty); set => SetValue(ProgressIndicatorColourProperty, value); }
    }
}
