/*
 * A compiled-XAML view deriving from PPLStatusContentView whose constructor does nothing but build
 * the controls declared in its paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI;
using AlviVel.Mobile.UI.Theme;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThisDeviceSubscriptionView : PPLStatusContentView
    {

        public ThisDeviceSubscriptionView()
        {
            // Builds the XAML-declared elements; named controls stay unset until this call runs.
            InitializeComponent();
        }
    }
}
