/*
 * Contract pairing a cooldown query with a call that starts the cooldown.
 */
namespace AlviVel.Mobile.UI.Services.Notification.InApp
{
    public interface INudgeCooldownService
    {
        bool InCooldown();
        void InitiateCooldown();
    }
}
