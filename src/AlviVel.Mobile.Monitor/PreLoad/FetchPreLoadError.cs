/*
 * Separates a cancelled preload from any other preload failure.
 */
namespace AlviVel.Mobile.Monitor.PreLoad
{
    public enum FetchPreLoadError {
        Cancelled,
        Generic,
    }
}
