/*
 * Code-behind for a second compiled XAML profile modal view that shares the same base view class.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NameComponentView : ProfileComponentContentBaseView
    {
        public NameComponentView()
        {
            // Loads the paired XAML markup, which the XamlCompilation attribute compiles at build
            // time.
            InitializeComponent();
        }
    }
}
