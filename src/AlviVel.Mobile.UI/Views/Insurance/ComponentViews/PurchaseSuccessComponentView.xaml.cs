/*
 * Code-behind for a compiled XAML view deriving from the insurance component base view, adding no
 * logic of its own.
 */
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseSuccessComponentView : ProfilePage.Modals.InsuranceComponentContentBaseView
    {
        public PurchaseSuccessComponentView()
        {
            // Builds the element tree from the compiled XAML; named elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
