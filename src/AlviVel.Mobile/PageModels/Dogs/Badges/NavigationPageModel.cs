/*
 * Holds a settable icon and a title that defaults to the badges tab resource text.
 */
using AlviVel.Mobile.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Badges
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Icon { get; set; }

        public string Title { get; set; } = DogsResources.BadgesTabTitle;
    }
}
