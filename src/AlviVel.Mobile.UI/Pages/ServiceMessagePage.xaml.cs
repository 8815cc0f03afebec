/*
 * Code-behind for a XAML page bound to ServiceMessagePageModel through the generic base page.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceMessagePage : AlviVelBasePage<ServiceMessagePageModel>
    {
        public ServiceMessagePage()
        {
            // Builds the compiled XAML layout.
            InitializeComponent();
        }
    }
}
