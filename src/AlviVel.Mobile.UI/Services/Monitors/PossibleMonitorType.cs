/*
 * Four monitor types; default(PossibleMonitorType) is None, the zero value.
 */
namespace AlviVel.Mobile.UI.Services.Monitors
{
    public enum PossibleMonitorType
    {
        None,
        Bluetooth,
        Cellular,
        Unknown
    }
}
