/*
 * Navigation container that IBasePage ties to its page model type, hosting a supplied root page.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight
{
	public class WeightChangeWarningNavigationPage : NavigationPage, IBasePage<WeightChangeWarningNavigationPageModel>
	{
		/// <summary>
		/// The page passed in becomes the first page on this navigation stack.
		/// </summary>
		public WeightChangeWarningNavigationPage(Page p) : base(p) { }
	}
}
