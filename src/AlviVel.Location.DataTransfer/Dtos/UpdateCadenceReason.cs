/*
 * Names the map and app lifecycle events that can prompt a cadence update.
 */
namespace AlviVel.Location.DataTransfer.Dtos
{
    public enum UpdateCadenceReason
    {
        MapOpened,
        MapClosed,
        AppStarted,
        AppResumed,
        AppStopped
    }
}
