/*
 * Three display stages when starting a walk: turning on, waiting for a fix, then live tracking.
 */
namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public enum StartWalkDisplayMode
    {
        TurningOn,
        WaitingForFix,
        LiveTracking
    }
}
