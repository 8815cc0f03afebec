/*
 * Code-behind for a compiled XAML profile modal view; its constructor only loads its markup.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LetsGoComponentView : ProfileComponentContentBaseView
    {
        public LetsGoComponentView()
        {
            // Builds the controls declared in the paired XAML file, so named elements are unusable
            // before this call.
            InitializeComponent();
        }
    }
}
