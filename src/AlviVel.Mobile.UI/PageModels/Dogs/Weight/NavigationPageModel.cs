/*
 * Minimal navigation page model exposing a settable Icon and a Title initialised from
 * DogsResources.WeightTabTitle; the constructor does nothing else.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Icon { get; set; }

        public string Title { get; set; } = DogsResources.WeightTabTitle;

        public NavigationPageModel()
        {
        }
    }
}
