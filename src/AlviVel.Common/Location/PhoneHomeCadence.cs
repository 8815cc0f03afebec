/*
 * Cadence for phoning home: standard, economy, or urgent.
 */
namespace AlviVel.Common.Location
{
    public enum PhoneHomeCadence
    {
        Standard,
        Economy,
        Urgent
    }
}
