/*
 * Whether activity data suffices: no monitor, insufficient data, or sufficient data.
 */
namespace AlviVel.Common.Enums
{
    public enum ActivityDataSufficiency
    {
        NoMonitor,
        Insufficient,
        Sufficient
    }
}
