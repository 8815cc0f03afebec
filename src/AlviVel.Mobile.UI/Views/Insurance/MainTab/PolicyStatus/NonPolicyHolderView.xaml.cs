using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.ViewModels.Insurance.MainTab.PolicyStatus;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Insurance.MainTab.PolicyStatus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NonPolicyHolderView : Xamarin.Forms.ContentView
    {
        public NonPolicyHolderView()
        {
            // BindingContext is never set here; it comes from the parent, and compiled bindings
            // expect NonPolicyHolderViewModel.
            InitializeComponent();
        }
    }
}
