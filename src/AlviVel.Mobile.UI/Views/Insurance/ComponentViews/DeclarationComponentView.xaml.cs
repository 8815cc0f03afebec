/*
 * Code-behind for a view derived from InsuranceComponentContentBaseView whose layout comes
 * entirely from its compiled XAML.
 */
using AlviVel.Mobile.UI.Views.ProfilePage.Modals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeclarationComponentView : InsuranceComponentContentBaseView
    {
        public DeclarationComponentView()
        {
            // Builds the controls declared in the paired XAML, so named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
