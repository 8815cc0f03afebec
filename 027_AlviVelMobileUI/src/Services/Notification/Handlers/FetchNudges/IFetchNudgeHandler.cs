namespace AlviVel.Mobile.UI.Services.Notification.Handlers.FetchNudges
{
    public interface IFetchNudgeHandler
    {
    }
}
