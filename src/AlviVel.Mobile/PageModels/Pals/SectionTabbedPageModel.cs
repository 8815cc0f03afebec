/*
 * Gives the Pals section tabs a localised title from PalsResources and the tabPals.png icon; both
 * properties stay settable.
 */
using AlviVel.Mobile.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Pals
{
    public class SectionTabbedPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = PalsResources.PalsParentTabTitle;

        public string Icon { get; set; } = "tabPals.png";
    }
}
