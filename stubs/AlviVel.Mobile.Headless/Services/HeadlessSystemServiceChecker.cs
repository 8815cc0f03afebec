// Stands in for the Android head's AndroidSystemServiceChecker (030): Bluetooth and location are switched on; the location permission is what the Plugin.Permissions stand-in says.
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Services.ServiceChecker;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessSystemServiceChecker : ISystemServiceChecker
    {
        public Task<bool> IsBluetoothEnabledAsync() => Task.FromResult(true);

        public Task<bool> CheckBluetoothPermissionGrantedAsync() => Task.FromResult(true);

        public Task<bool> IsLocationEnabledAsync() => Task.FromResult(true);

        public async Task<bool> CheckLocationPermissionGrantedAsync()
            => await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location) == PermissionStatus.Granted;
    }
}
