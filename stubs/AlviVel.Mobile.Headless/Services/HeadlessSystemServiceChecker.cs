// Stands in for the Android head's AndroidSystemServiceChecker (AlviVel.UI.Droid): the Bluetooth and location switches and the Bluetooth permission are what the device's settings say (on until the host changes them); the location permission is what the Plugin.Permissions stand-in says.
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Services.ServiceChecker;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace AlviVel.Mobile.Headless.Services
{
    public class HeadlessSystemServiceChecker : ISystemServiceChecker
    {
        public static bool BluetoothEnabled { get; set; } = true;

        public static bool BluetoothPermissionGranted { get; set; } = true;

        public static bool LocationEnabled { get; set; } = true;

        /// <summary>
        /// As the device's settings would: the location permission stands granted or denied, and a request for it
        /// is answered the same way.
        /// </summary>
        public static void SetLocationPermission(bool granted)
        {
            var permissions = (PermissionsImplementation)CrossPermissions.Current;
            var status = granted ? PermissionStatus.Granted : PermissionStatus.Denied;
            permissions.SetStatus(Permission.Location, status);
            permissions.SetRequestAnswer(Permission.Location, status);
        }

        public Task<bool> IsBluetoothEnabledAsync() => Task.FromResult(BluetoothEnabled);

        public Task<bool> CheckBluetoothPermissionGrantedAsync() => Task.FromResult(BluetoothPermissionGranted);

        public Task<bool> IsLocationEnabledAsync() => Task.FromResult(LocationEnabled);

        public async Task<bool> CheckLocationPermissionGrantedAsync()
            => await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location) == PermissionStatus.Granted;
    }
}
