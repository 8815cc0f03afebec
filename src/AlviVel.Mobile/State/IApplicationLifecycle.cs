namespace AlviVel.Mobile.State
{
    /// <summary>
    /// The lifecycle statuses Xamarin.Forms reports for the application.
    /// </summary>
    public enum FormsApplicationLifecycleStatus
    {
        Sleep,
        Started,
        Resumed
    }

    /// <summary>
    /// Tells whether the application is currently in the foreground.
    /// </summary>
    public interface IApplicationLifecycle
    {
        bool Foregrounded { get; }
    }
}
