namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Called on a page and on its page model when the page leaves the page cache.
    /// </summary>
    public interface INavigationRemovingFromCache
    {
        void NavigationRemovingFromCache();
    }
}
