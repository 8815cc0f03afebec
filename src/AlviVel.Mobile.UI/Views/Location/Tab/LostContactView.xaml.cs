/*
 * Code-behind for a XAML content view whose constructor only builds its compiled layout.
 */
using AlviVel.Common.Location;
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Views.Layout;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LostContactView : ContentView
    {
        public LostContactView()
        {
            // Creates the controls declared in the XAML; without this call the view would stay
            // empty.
            InitializeComponent();
        }
    }
}
