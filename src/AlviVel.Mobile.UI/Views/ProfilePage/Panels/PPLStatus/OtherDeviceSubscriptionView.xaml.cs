/*
 * XAML-compiled view derived from PPLStatusContentView; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherDeviceSubscriptionView : PPLStatusContentView
    {
        public OtherDeviceSubscriptionView()
        {
            // Generated from the XAML; builds the element tree, so named elements are unset before
            // this call.
            InitializeComponent();
        }
    }
}
