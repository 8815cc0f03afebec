/*
 * Supplies the leaderboards tab heading as the default title and an icon that starts unset.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Pack.Leaderboards
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = PackResources.LeaderboardsTabHeading;

        public string Icon { get; set; }
    }
}
