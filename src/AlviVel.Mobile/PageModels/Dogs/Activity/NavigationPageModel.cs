/*
 * Page model for the activity tab's navigation page, with a settable icon and a localised title.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Activity
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Icon { get; set; }

        public string Title { get; set; } = Resources.DogsResources.ActivityTabTitle;
    }
}
