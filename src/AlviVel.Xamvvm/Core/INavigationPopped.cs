namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Called on a page and on its page model after the page has been popped, by a pop call or by
    /// the back button of the navigation page holding it.
    /// </summary>
    public interface INavigationPopped
    {
        void NavigationPopped();
    }
}
