/*
 * Page model for a navigation page that takes its title from the pack resources and uses a fixed
 * icon file name.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Pack
{
    public class PackStackedFlyoutPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = PackResources.PackParentTabTitle;
        public string Icon { get; set; } = "thePack.png";
    }
}
