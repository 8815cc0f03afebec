/*
 * Code-behind for a view that derives from ProfileComponentContentBaseView and builds its layout
 * from compiled XAML.
 */
using AlviVel.Mobile.UI.Views.ProfilePage.Modals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.DateOfBirth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DateOfBirthComponentView : ProfileComponentContentBaseView
    {
        public DateOfBirthComponentView()
        {
            // Loads the XAML layout; elements named in the XAML stay null until this call.
            this.InitializeComponent();
        }
    }
}
