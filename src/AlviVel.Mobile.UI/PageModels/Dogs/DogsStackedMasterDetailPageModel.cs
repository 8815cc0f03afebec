/*
 * Navigation page model for the dogs area, with a tab title from resources and a fixed icon file
 * name.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs
{
    public class DogsStackedMasterDetailPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = DogsResources.DogsParentTabTitle;
        public string Icon { get; set; } = "myDogs.png";
    }
}
