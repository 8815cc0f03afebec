/*
 * Code-behind for the start screen page; it only loads the compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.UserAccount {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartScreenPage : AlviVelBasePage<PageModels.UserAccount.StartScreenPageModel>
    {

        public StartScreenPage()
        {
            InitializeComponent();
        }
	}
}
