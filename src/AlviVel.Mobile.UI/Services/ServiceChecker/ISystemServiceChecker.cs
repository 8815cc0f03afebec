/*
 * Four async checks returning bool: whether Bluetooth and location are enabled, and whether their
 * permissions are granted.
 */
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.ServiceChecker
{
    public interface ISystemServiceChecker
    {
        Task<bool> IsBluetoothEnabledAsync();
        Task<bool> CheckBluetoothPermissionGrantedAsync();
        Task<bool> IsLocationEnabledAsync();
        Task<bool> CheckLocationPermissionGrantedAsync();
    }
}
