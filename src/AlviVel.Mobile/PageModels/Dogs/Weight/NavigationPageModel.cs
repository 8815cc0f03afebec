/*
 * Holds the weight tab's title, read from DogsResources, and an icon that starts unset.
 */
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.Resources;

namespace AlviVel.Mobile.PageModels.Dogs.Weight
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = DogsResources.WeightTabTitle;
        public string Icon { get; set; }
    }
}
