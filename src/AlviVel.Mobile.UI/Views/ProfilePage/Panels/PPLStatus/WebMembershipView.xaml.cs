/*
 * Code-behind for a XAML-defined panel deriving from PPLStatusContentView; its constructor just
 * builds the compiled markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using AlviVel.Mobile.UI.Controls;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebMembershipView : PPLStatusContentView
    {
        public WebMembershipView()
        {
            // Builds the markup's visual tree; without this call, elements named in the XAML stay
            // null.
            InitializeComponent();
        }
	}
}
