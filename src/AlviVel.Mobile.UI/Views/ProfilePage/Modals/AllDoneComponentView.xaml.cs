/*
 * Code-behind for a profile modal view whose layout and content come entirely from its XAML
 * markup.
 */
using AlviVel.Mobile.UI.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllDoneComponentView : ProfileComponentContentBaseView
    {
        public AllDoneComponentView()
        {
            // Loads the compiled XAML into this view when it is constructed.
            InitializeComponent();
        }
    }
}
