/*
 * Gets the phone's position as a Result: it tries the last known location first and only asks for
 * a fresh high-accuracy fix, with a five-second timeout, when none is cached. No location, a
 * permission error or any other exception all become a failed Result instead of an exception.
 */
using System;
using AlviVel.Common.Shared.Monad;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Error;
using AlviVel.Maybe;
using AlviVel.Maybe.Extensions;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.DeviceLocator
{
    public class PhoneLocationService: IPhoneGeoLocationService
    {
        private readonly IGeoLocationShim _geoLocationShim;

        public PhoneLocationService(IGeoLocationShim geoLocationShim) => _geoLocationShim = geoLocationShim;

        public async Task<Result<Xamarin.Essentials.Location>> GetLocationOfPhone(CancellationToken cancellationToken)
        {
            try
            {
                var locationOfDevice = await _geoLocationShim.GetLastKnownLocation();

                if (locationOfDevice.IsNothing())
                    locationOfDevice = await _geoLocationShim.GetLocation(new GeolocationRequest(GeolocationAccuracy.High, TimeSpan.FromSeconds(5)), cancellationToken);

                // Both lookups coming back empty yield the UnableToGetLocation failure.
                return locationOfDevice.IsNothing() 
                    ? Result<Xamarin.Essentials.Location>.Failure(E.Define("UnableToGetLocation", "Failed to get the location of the device")) 
                    : Result.Success(locationOfDevice.Value);
            }
            catch (Exception ex) when (ex is PermissionException permissionException)
            {
                // This filtered catch comes before the general one so permission errors keep their
                // own error code.
                return Result<Xamarin.Essentials.Location>.Failure(E.Define("PermissionErrorAccessingGeoLocation", permissionException.Message));
            }
            catch (Exception ex)
            {
                // Any other exception reuses the UnableToGetLocation code but carries the
                // exception's message.
                return Result<Xamarin.Essentials.Location>.Failure(E.Define("UnableToGetLocation", ex.Message));
            }
        }
    }
}
