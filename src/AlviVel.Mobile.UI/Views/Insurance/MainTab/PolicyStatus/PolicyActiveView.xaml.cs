/*
 * Code-behind for a Xamarin.Forms view whose layout comes from XAML compiled at build time; it
 * adds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Views.Layout;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab.PolicyStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PolicyActiveView : ContentView
    {
        public PolicyActiveView()
        {
            // Builds the child elements declared in the XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
