namespace AlviVel.Mobile.Services.Background
{
    /// <summary>
    /// The service that keeps local data and the server in step in the background.
    /// </summary>
    public interface IBackgroundService
    {
    }
}
