/*
 * Code-behind for a Xamarin.Forms content view whose layout is declared in XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Detail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkProgressBarView : ContentView
    {
        public WalkProgressBarView()
        {
            // Creates the XAML-declared children, so the view is empty without this call.
            InitializeComponent();
        }
    }
}
