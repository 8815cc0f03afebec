/*
 * Code-behind for a Xamarin.Forms view whose layout comes entirely from its XAML, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab.PolicyStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PolicyInactiveView : ContentView
    {
        public PolicyInactiveView()
        {
            // Builds the controls declared in the XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
