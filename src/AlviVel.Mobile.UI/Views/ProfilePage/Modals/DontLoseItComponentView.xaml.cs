/*
 * Code-behind for a profile modal view whose only behavior is loading its compiled XAML layout
 * when constructed.
 */
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DontLoseItComponentView : ProfileComponentContentBaseView
    {
        public DontLoseItComponentView()
        {
            // Builds the controls declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
