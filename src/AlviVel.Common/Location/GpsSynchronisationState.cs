/*
 * GPS sync steps: idle, turning on, waiting for a fix, and located.
 */
namespace AlviVel.Common.Location
{
    public enum GpsSynchronisationState
    {
        Idle,
        TurningOn,
        WaitingForFix,
        Located
    }
}
