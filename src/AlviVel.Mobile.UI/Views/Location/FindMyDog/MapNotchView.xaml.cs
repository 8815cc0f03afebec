/*
 * A Xamarin.Forms content view whose layout is declared in XAML, which is compiled at build time.
 */
using AlviVel.Mobile.Connections.API.Location.SignalR;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using AlviVel.Mobile.UI.Resources;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Theme;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapNotchView : ContentView
    {
        public MapNotchView()
        {
            // Creates the elements declared in the XAML; if this is skipped, the view stays empty.
            this.InitializeComponent();
        }
    }
}
