/*
 * Monitor kinds; Collar, TrackitCollar and AlviVelGps are aliases sharing the values of Bluetooth
 * or Cellular.
 */
namespace AlviVel.Common.Shared.Enums
{
    public enum MonitorType
    {
        Bluetooth,
        Cellular,
        WifiCellular,
        Other,
        Collar = Bluetooth,
        TrackitCollar = Bluetooth,
        AlviVelGps = Cellular
    }
}
