/*
 * Pull-to-refresh switch: enable or disable it, read whether it is enabled, and get or set whether
 * a refresh is running.
 */
namespace AlviVel.Mobile.UI.Services.UI.PullToRefresh
{
    public interface IPullToRefreshStrategy
    {
        bool IsPullToRefreshEnabled { get; }
        void DisablePullToRefresh();
        void EnablePullToRefresh();
        bool IsPullToRefreshing { get; set; }
    }
}
