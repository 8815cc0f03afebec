/*
 * Code-behind that builds this profile view's XAML layout, which is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackVisibilityComponentView : ProfileComponentContentBaseView
    {
        public PackVisibilityComponentView()
        {
            // Creates the controls declared in the paired XAML; named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
