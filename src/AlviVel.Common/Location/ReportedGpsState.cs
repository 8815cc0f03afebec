/*
 * GPS states as reported: idle or waiting for a fix.
 */
namespace AlviVel.Common.Location
{
    public enum ReportedGpsState
    {
        Idle,
        WaitingForFix
    }
    
}
