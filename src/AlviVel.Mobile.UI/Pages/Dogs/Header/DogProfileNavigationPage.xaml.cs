/*
 * Wraps a root page in navigation, tied to DogProfileNavigationPageModel through the IBasePage
 * interface.
 */
namespace AlviVel.Mobile.UI.Pages.Dogs.Header
{
	using Xamarin.Forms;
	using AlviVel.Mobile.UI.PageModels.Dogs.Header;
	using AlviVel.Xamvvm.Core;

	public class DogProfileNavigationPage : NavigationPage, IBasePage<DogProfileNavigationPageModel>
	{
		public DogProfileNavigationPage(Page p) : base(p)
		{
		}
	}
}
