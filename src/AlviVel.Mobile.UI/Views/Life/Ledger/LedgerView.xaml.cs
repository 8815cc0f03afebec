/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life.Ledger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LedgerView : ContentView
    {
        public LedgerView()
        {
            // Builds the XAML-declared elements; must run before they are used.
            InitializeComponent();
        }
    }
}
