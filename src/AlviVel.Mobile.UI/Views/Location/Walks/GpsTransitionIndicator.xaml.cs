/*
 * A reusable Xamarin.Forms content view whose layout is declared in its paired XAML, which is
 * compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using AlviVel.Mobile.UI.Views.Location.FindMyDog;

namespace AlviVel.Mobile.UI.Views.Location.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GpsTransitionIndicator : ContentView
    {
        public GpsTransitionIndicator()
        {
            // Builds the child elements declared in the XAML; without this call the view would
            // show nothing.
            InitializeComponent();
        }
    }
}
