/*
 * Wraps a given page in a Xamarin.Forms navigation page with a white bar, declared as IBasePage of
 * EditProfileNavigationPageModel.
 */
namespace AlviVel.Mobile.Pages.Dogs.Header
{
	using AlviVel.Mobile.PageModels.Dogs.Header;
	using Xamarin.Forms;
	using AlviVel.Xamvvm.Core;

	public class EditProfileNavigationPage : NavigationPage, IBasePage<EditProfileNavigationPageModel>
	{
		/// <summary>
		/// The base constructor makes p the root page of the navigation stack.
		/// </summary>
		public EditProfileNavigationPage(Page p) : base(p)
		{
			this.BarBackgroundColor = Color.White;
		}
	}
}
