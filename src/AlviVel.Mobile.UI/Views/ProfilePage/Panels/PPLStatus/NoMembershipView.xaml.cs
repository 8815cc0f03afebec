/*
 * Code-behind for a compiled-XAML PPLStatusContentView whose only logic is loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoMembershipView : PPLStatusContentView
    {

        public NoMembershipView()
        {
            // Builds the XAML-declared elements; named controls stay null until this runs.
            InitializeComponent();
        }

    }

}
