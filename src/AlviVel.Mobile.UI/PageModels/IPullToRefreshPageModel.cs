/*
 * Exposes a read-only IPullToRefreshStrategy that a page model supplies for pull to refresh.
 */
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;

namespace AlviVel.Mobile.UI.PageModels
{
    public interface IPullToRefreshPageModel
    {
        IPullToRefreshStrategy PullToRefreshStrategy { get; }
    }
}
