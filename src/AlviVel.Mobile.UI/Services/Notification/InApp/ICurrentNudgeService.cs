/*
 * Contract exposing a Busy flag plus paired Subscribe and Unsubscribe calls.
 */
namespace AlviVel.Mobile.UI.Services.Notification.InApp
{
    public interface ICurrentNudgeService
    {
        bool Busy { get; }
        void Subscribe();
        void Unsubscribe();
    }
}
