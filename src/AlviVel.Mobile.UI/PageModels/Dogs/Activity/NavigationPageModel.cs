/*
 * Page model that holds an icon and a title for the activity tab, with the title defaulting to the
 * localised activity tab text.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Activity
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public NavigationPageModel()
        {
        }

        public string Icon { get; set; }
        public string Title { get; set; } = DogsResources.ActivityTabTitle;
    }
}
