/*
 * Code-behind for a PPLStatusContentView subclass whose constructor builds its controls from the
 * XAML markup compiled with the view.
 */
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorView : PPLStatusContentView
    {
        public ErrorView()
        {
            InitializeComponent();
        }
    }
}
