/*
 * Code-behind for a profile component view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuardSomeoneElseComponentView : ProfileComponentContentBaseView
    {
        public GuardSomeoneElseComponentView()
        {
            // Builds the elements declared in the XAML; named elements are null before this call.
            InitializeComponent();
        }
    }
}
