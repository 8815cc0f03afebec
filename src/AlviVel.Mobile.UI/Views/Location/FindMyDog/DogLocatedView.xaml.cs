/*
 * Code-behind for a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogLocatedView : ContentView
    {
        public DogLocatedView()
        {
            // Builds the XAML-declared children; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
