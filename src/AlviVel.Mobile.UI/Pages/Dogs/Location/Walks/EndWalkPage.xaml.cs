/*
 * Code-behind for an XAML page, compiled at build time, typed to EndWalkPageModel through its
 * generic base page.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EndWalkPage : AlviVelBasePage<EndWalkPageModel>
    {
        public EndWalkPage()
        {
            // Builds the controls declared in the XAML; they exist only after this call.
            InitializeComponent();
        }
    }
}
