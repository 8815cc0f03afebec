/*
 * Xamarin.Forms page with build-time compiled XAML, typed to LostContactNotificationPageModel
 * through its generic AlviVelBasePage base.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Location
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LostContactNotificationPage : AlviVelBasePage<LostContactNotificationPageModel>
    {
        public LostContactNotificationPage()
        {
            // Builds the XAML-declared controls, so named elements stay null before this call.
            InitializeComponent();
        }
    }
}
