/*
 * Page model for a navigation tab that supplies only a localised title and a fixed icon file name.
 */
using AlviVel.Mobile.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs
{
    public class DogSplitViewPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = DogsResources.DogsParentTabTitle;
        public string Icon { get; set; } = "tabDog.png";
    }
}
