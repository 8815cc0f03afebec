/*
 * Code-behind for a XAML-defined content view, with the XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Monitor.FetchView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompatibilityFetchContentView : ContentView
    {
        public CompatibilityFetchContentView()
        {
            // Creates the controls declared in the XAML, so any code that uses them must run after
            // this call.
            InitializeComponent();
        }
    }
}
