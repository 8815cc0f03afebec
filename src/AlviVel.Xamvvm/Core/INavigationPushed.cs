namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Called on a page and on its page model after the page has been pushed.
    /// </summary>
    public interface INavigationPushed
    {
        void NavigationPushed();
    }
}
