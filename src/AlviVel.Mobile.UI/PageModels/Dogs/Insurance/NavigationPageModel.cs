/*
 * Page model for the insurance tab, holding an icon and a title taken from resources.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Icon { get; set; }

        public string Title { get; set; } = DogsResources.InsuranceTabTitle;
    }
}
