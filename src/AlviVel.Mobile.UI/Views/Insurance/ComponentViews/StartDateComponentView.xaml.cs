/*
 * Code-behind for a XAML content view that adds nothing to InsuranceComponentContentBaseView
 * beyond loading its markup, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartDateComponentView : ProfilePage.Modals.InsuranceComponentContentBaseView
    {
        public StartDateComponentView()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
