/*
 * Versions of the monitor model; Unknown is listed first, so it is the default value.
 */
namespace AlviVel.Common.Enums
{
    public enum MonitorModelVersion
    {
        Unknown,

        PP01,

        PP02
    }
}
