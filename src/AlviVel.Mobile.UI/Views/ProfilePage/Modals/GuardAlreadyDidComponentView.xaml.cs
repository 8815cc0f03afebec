/*
 * Code-behind for a XAML view derived from ProfileComponentContentBaseView; its only logic is the
 * constructor loading the compiled markup.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuardAlreadyDidComponentView : ProfileComponentContentBaseView
    {
        public GuardAlreadyDidComponentView()
        {
            // Builds the controls declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
