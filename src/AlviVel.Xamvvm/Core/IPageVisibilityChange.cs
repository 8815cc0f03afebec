namespace AlviVel.Xamvvm.Core
{
    /// <summary>
    /// Called on the page model when its page appears or disappears.
    /// </summary>
    public interface IPageVisibilityChange
    {
        void OnAppearing();
        void OnDisappearing();
    }
}
