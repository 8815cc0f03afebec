/*
 * Answers the four ISystemServiceChecker questions synchronously from Android system services and
 * permission checks, wrapping each answer in an already completed Task. Bluetooth and location
 * each get a "switched on" check and a "permission granted" check. The Bluetooth permission check
 * depends on a flag fixed at construction, so the same instance always checks the same permission
 * pair. A system service that comes back null reads as off rather than throwing.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using AndroidX.Core.Content;
using AlviVel.Mobile.UI.Services.ServiceChecker;

namespace AlviVel.UI.Droid.Services.ServiceChecker
{
    /// <summary>
    /// Reads the Bluetooth and location switches and permissions from Android; it never asks for
    /// anything (ISystemServiceRequester does).
    /// </summary>
    public class AndroidSystemServiceChecker : ISystemServiceChecker
    {
        /// <summary>
        /// Fixed for the lifetime of the instance; true selects the scan and connect permissions,
        /// false the older Bluetooth and BluetoothAdmin pair.
        /// </summary>
        private readonly bool _usesNearbyDevicesPermissions;

        public AndroidSystemServiceChecker(bool usesNearbyDevicesPermissions)
        {
            _usesNearbyDevicesPermissions = usesNearbyDevicesPermissions;
        }

        public Task<bool> IsBluetoothEnabledAsync()
        {
            var manager = (BluetoothManager)Application.Context.GetSystemService(Context.BluetoothService);
            // A null manager, or a null adapter as on a device without Bluetooth, gives false
            // instead of an exception.
            return Task.FromResult(manager?.Adapter?.IsEnabled ?? false);
        }

        public Task<bool> CheckBluetoothPermissionGrantedAsync()
        {
            var permissions = _usesNearbyDevicesPermissions
                ? new[] { Android.Manifest.Permission.BluetoothScan, Android.Manifest.Permission.BluetoothConnect }
                : new[] { Android.Manifest.Permission.Bluetooth, Android.Manifest.Permission.BluetoothAdmin };
            // Every permission in the pair must be granted; one denied makes the whole answer
            // false.
            return Task.FromResult(permissions.All(IsGranted));
        }

        /// <summary>
        /// Location counts as on when the system switch is on (API 28+), or before that when the GPS
        /// or the network provider is on.
        /// </summary>
        public Task<bool> IsLocationEnabledAsync()
        {
            var manager = (LocationManager)Application.Context.GetSystemService(Context.LocationService);
            if (manager == null)
            {
                return Task.FromResult(false);
            }

            // LocationManager.IsLocationEnabled only exists from API 28 (P), so older versions
            // fall back to asking whether either provider is on.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
            {
                return Task.FromResult(manager.IsLocationEnabled);
            }

            return Task.FromResult(manager.IsProviderEnabled(LocationManager.GpsProvider)
                                   || manager.IsProviderEnabled(LocationManager.NetworkProvider));
        }

        public Task<bool> CheckLocationPermissionGrantedAsync()
        {
            // Only fine location is checked, so an app granted coarse location alone gets false
            // here.
            return Task.FromResult(IsGranted(Android.Manifest.Permission.AccessFineLocation));
        }

        private static bool IsGranted(string permission)
        {
            // Uses the application context, so the answer reflects the app's grant state without
            // needing a current activity.
            return ContextCompat.CheckSelfPermission(Application.Context, permission) == Permission.Granted;
        }
    }
}
