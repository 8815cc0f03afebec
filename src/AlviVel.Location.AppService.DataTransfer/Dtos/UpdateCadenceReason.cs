/*
 * Enumerates map and app lifecycle events; with no explicit values, members number 0 to 4 in
 * declaration order.
 */
namespace AlviVel.Location.AppService.DataTransfer.Dtos
{
    public enum UpdateCadenceReason
    {
        MapOpened,
        MapClosed,
        AppStarted,
        AppResumed,
        AppStopped,
    }
}
