/*
 * A partial ContentView whose layout is declared in its paired XAML, which is compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.UI.PageModels.Dogs.Life;

using AlviVel.Mobile.UI.Views.Life.Ledger;

namespace AlviVel.Mobile.UI.Views.Life
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class HasMembershipView : ContentView
    {
        public HasMembershipView()
        {
            // Builds the children declared in the XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
