/*
 * Page model for the dog summary tab, with a title taken from DogsResources and a settable icon.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Summary
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = DogsResources.SummaryTabTitle;
        public string Icon { get; set; }
    }
}
