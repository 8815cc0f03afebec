/*
 * Navigation page model for the pack area, with a tab title from resources and a fixed icon file
 * name.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Pack
{
    public class PackStackedMasterDetailPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = PackResources.PackParentTabTitle;
        public string Icon { get; set; } = "thePack.png";
    }
}
