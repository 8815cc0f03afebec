/*
 * Code-behind for a content view whose XAML markup is compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NeverContactedView : ContentView
    {
        public NeverContactedView()
        {
            // Builds the elements declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
