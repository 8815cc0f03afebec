/*
 * Code-behind for a Xamarin.Forms GatekeeperContentView whose constructor only loads its XAML
 * layout.
 */
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Controls;

namespace AlviVel.Mobile.UI.Views.Monitor.Gatekeeper
{
    public partial class PhoneOfflineView : GatekeeperContentView
    {

        public PhoneOfflineView()
        {
            // Builds the elements declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
