/*
 * Holds pull-to-refresh state as change-notifying properties stored through BasePageModel's
 * GetField and SetField. Refresh starts enabled and can be switched only through the two methods,
 * while the refreshing flag is publicly settable.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.UI.PullToRefresh
{
    public class PullToRefreshStrategy : BasePageModel, IPullToRefreshStrategy
    {
        public PullToRefreshStrategy() => EnablePullToRefresh();
        
        public bool IsPullToRefreshEnabled 
        {
            get => GetField<bool>();
            private set => SetField(value);
        }
        public void DisablePullToRefresh() => IsPullToRefreshEnabled = false;
        public void EnablePullToRefresh() => IsPullToRefreshEnabled = true;
        
        public bool IsPullToRefreshing 
        {
            get => GetField<bool>();
            set => SetField(value);
        }
    }
}
