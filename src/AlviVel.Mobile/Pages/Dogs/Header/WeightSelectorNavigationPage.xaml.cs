/*
 * Hosts a supplied page as the root of a navigation stack with a white bar.
 */
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

using AlviVel.Mobile.PageModels.Dogs.Header;

namespace AlviVel.Mobile.Pages.Dogs.Header
{
	public class WeightSelectorNavigationPage : NavigationPage, IBasePage<WeightSelectorNavigationPageModel>
	{
		/// <summary>
		/// The base constructor makes p the stack's root page.
		/// </summary>
		public WeightSelectorNavigationPage(Page p) : base(p) 
		{
			BarBackgroundColor = Color.White;
		}
	}
}
