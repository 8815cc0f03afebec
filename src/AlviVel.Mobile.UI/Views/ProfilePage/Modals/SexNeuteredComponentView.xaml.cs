/*
 * Code-behind for a XAML-compiled profile component view; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SexNeuteredComponentView : ProfileComponentContentBaseView
    {
        public SexNeuteredComponentView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
