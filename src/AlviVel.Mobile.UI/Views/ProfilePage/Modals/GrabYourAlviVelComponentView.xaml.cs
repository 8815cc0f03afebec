using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GrabYourAlviVelComponentView : ProfileComponentContentBaseView
    {
        public GrabYourAlviVelComponentView()
        {
            // Builds the compiled XAML; its bindings expect a GrabYourAlviVelComponentViewModel
            // as BindingContext.
            InitializeComponent();
        }
    }
}
