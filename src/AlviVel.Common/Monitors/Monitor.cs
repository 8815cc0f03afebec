/*
 * Abstract, memberless root for every monitor kind, recognised or not.
 */
namespace AlviVel.Common.Monitors
{
    public abstract class Monitor
    {
    }
}
