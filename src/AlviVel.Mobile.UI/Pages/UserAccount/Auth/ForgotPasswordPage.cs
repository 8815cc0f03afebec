/*
 * Code-behind for a compiled XAML page whose generic base class ties it to
 * ForgotPasswordPageModel.
 */
#pragma warning disable RCS1036 // Remove unnecessary blank line.
namespace AlviVel.Mobile.UI.Pages.UserAccount.Auth
{
	using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;
	using AlviVel.Mobile.UI.Resources;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	using AlviVel.Mobile.UI.Pages;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordPage : AlviVelBasePage<ForgotPasswordPageModel>
	{
		public ForgotPasswordPage()
		{
			// Builds the controls declared in the XAML, so it must run before any code uses them.
			InitializeComponent();
		}
	}
}
