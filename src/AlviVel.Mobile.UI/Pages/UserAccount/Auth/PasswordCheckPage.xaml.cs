/*
 * Code-behind for a XAML page whose generic base class ties it to PasswordCheckPageModel.
 */
namespace AlviVel.Mobile.UI.Pages.UserAccount.Auth
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;
	using AlviVel.Mobile.UI.Views.Library.Navigation;
	using AlviVel.Mobile.UI.Views.UserAccount.Auth;

	public partial class PasswordCheckPage : AlviVelBasePage<PasswordCheckPageModel>
	{
		public PasswordCheckPage ()
		{
			// Loads the XAML layout; named elements stay null until this runs.
			this.InitializeComponent ();
		}
	}
}
