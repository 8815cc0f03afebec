/*
 * Builds the Pack section as top tabs for statistics and leaderboards, one per navigation page
 * model, and records the selected tab in the application's tab tracking service whenever the
 * selection changes.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Pack;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Xamvvm.Core;
using StatisticsNavigationPageModel = AlviVel.Mobile.UI.PageModels.Pack.Statistics.NavigationPageModel;
using LeaderboardsNavigationPageModel = AlviVel.Mobile.UI.PageModels.Pack.Leaderboards.NavigationPageModel;

namespace AlviVel.Mobile.UI.Pages.Pack
{
	public class PackTopTabbedPage : TopTabbedPage, IBasePage<PackTopTabbedPageModel>
	{
		public PackTopTabbedPage(IMessenger messenger,
			INavigationStateHelper navigationStateHelper,
			IBaseFactory baseFactory,
			AlviVel.Common.Logging.ILogger logger) : base(messenger, navigationStateHelper, baseFactory, logger)
		{ }

		protected override void OnCurrentPageChanged()
		{
			// The selected tab's position in Children is cast straight to PackTabs, so the
			// PackTabs members must keep the same order as the tabs.
			AlviVelApplication
				.CurrentTabTrackingService
				.CurrentPackTab = (PackTabs)Children.IndexOf(CurrentPage);
			base.OnCurrentPageChanged();
		}

        protected sealed override void CreateTabs()
        {
			CreateTab<StatisticsNavigationPageModel>();
			CreateTab<LeaderboardsNavigationPageModel>();
		}
    }
}
