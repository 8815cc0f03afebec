/*
 * Contract for pushing a fetch nudge modal for a given domain Dog.
 */
using AlviVel.Common.Domain;

namespace AlviVel.Mobile.UI.Services.Notification.InApp
{
    public interface IFetchNudgeModalPusher
    {
        void PushFetchNudge(Dog dog);
    }
}
