using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab
{
    /// <summary>
    /// Main part of the 'Live Tracking' tab of the Location page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveTrackingView : ContentView
    {
        /// <summary>
        /// Default constructor of the <see cref="LiveTrackingView"/> class.
        /// </summary>
        public LiveTrackingView()
        {
            // Builds the compiled XAML. No BindingContext is set here, so its bindings resolve
            // against an inherited LocationPageModel, the x:DataType they're compiled for.
            InitializeComponent();
        }
    }
}
