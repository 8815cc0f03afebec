/*
 * Navigation page model whose title comes from the statistics tab heading resource and whose icon
 * starts as null.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = PackResources.StatisticsTabHeading;
        public string? Icon { get; set; }
    }
}
