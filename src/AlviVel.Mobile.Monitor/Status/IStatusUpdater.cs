/*
 * Receives Status values as a fetch or pairing operation moves from stage to stage.
 */
namespace AlviVel.Mobile.Monitor.Status
{
    public interface IStatusUpdater
    {
        void UpdateStatus(Status status);
    }
}
