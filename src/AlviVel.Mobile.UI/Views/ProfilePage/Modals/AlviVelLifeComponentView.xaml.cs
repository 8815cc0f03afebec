/*
 * Code-behind for a profile modal panel whose XAML layout is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlviVelLifeComponentView : ProfileComponentContentBaseView
    {
        public AlviVelLifeComponentView()
        {
            // Builds the XAML-defined content; without this call the view stays empty.
            this.InitializeComponent();
        }
    }
}
