/*
 * Code-behind for a Xamarin.Forms view whose layout is XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPageHeaderView : ContentView
    {
        public HistoryPageHeaderView()
        {
            // Builds the elements declared in the paired XAML, so it must run before they are
            // used.
            InitializeComponent();
        }
    }
}
