/*
 * Supplies a navigation page model whose Title defaults to the food tab's resource string and
 * whose Icon stays null until set.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Food
{
	public class NavigationPageModel : BasePageModel, INavigationPageModel
	{
		public string Icon { get; set; }

		public string Title { get; set; } = DogsResources.FoodTabTitle;

		public NavigationPageModel()
		{
		}
	}
}
