/*
 * Progress stages reported through IStatusUpdater, with Error as the failure state.
 */
namespace AlviVel.Mobile.Monitor.Status
{
    public enum Status
    {
        Prefetching,
        Searching,
        Connecting,
        Fetching,
        FinishingUp,
        Uploading,
        Pairing,
        Error
    }
}
