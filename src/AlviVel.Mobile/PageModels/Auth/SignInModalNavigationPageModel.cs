/*
 * Modal sign-in page model with no behaviour of its own.
 */
namespace AlviVel.Mobile.PageModels.Auth
{
    public class SignInModalNavigationPageModel : SignInModalPageModel
    {
		public SignInModalNavigationPageModel()
		{
		}
}
}
