/*
 * Gives the Pack section tabs a localised title from PackResources and the tabPack.png icon; both
 * properties stay settable.
 */
using AlviVel.Mobile.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Pack
{
    public class SectionTabbedPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = PackResources.PackParentTabTitle;

        public string Icon { get; set; } = "tabPack.png";
    }
}
