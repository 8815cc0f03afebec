/*
 * A minimal page model for a navigation tab: its title defaults to the points tab resource, and
 * its icon is left unset until a caller assigns one.
 */
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Life
{
    public class NavigationPageModel : AlviVel.Xamvvm.Core.BasePageModel, INavigationPageModel
    {
        public NavigationPageModel()
        {
        }

        public string Icon { get; set; }
        public string Title { get; set; } = DogsResources.PointsTabTitle;
    }
}
