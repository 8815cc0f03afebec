/*
 * Enumerates the four Bluetooth and location conditions used as prerequisites.
 */
namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public enum BluetoothPrerequisite
    {
        BluetoothPermission,
        BluetoothEnabled,
        LocationPermission,
        LocationEnabled
    }
}
