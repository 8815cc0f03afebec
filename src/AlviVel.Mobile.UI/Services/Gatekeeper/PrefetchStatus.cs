/*
 * Four prefetch statuses; default(PrefetchStatus) is InProgress, the zero value.
 */
namespace AlviVel.Mobile.UI.Services.Gatekeeper
{
    public enum PrefetchStatus
    {
        InProgress,
        PhoneOffline,
        FailedToCheckServer,
        ChecksPassed
    }
}
