/*
 * Adapts Xamarin.Essentials Geolocation to Maybe results, so a null location from the platform
 * becomes Nothing.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Maybe.Extensions;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.DeviceLocator
{
    public class XamarinEssentialsGeoLocationShim : IGeoLocationShim
    {
        public async Task<Maybe<Xamarin.Essentials.Location>> GetLastKnownLocation()
        {
            // The ?? covers a null from ToMaybe, so callers never receive a null Maybe.
            return (await Geolocation.GetLastKnownLocationAsync()).ToMaybe() ?? Maybe<Xamarin.Essentials.Location>.Nothing;
        }

        public async Task<Maybe<Xamarin.Essentials.Location>> GetLocation(GeolocationRequest request, CancellationToken cancellationToken)
        {
            return (await Geolocation.GetLocationAsync(request, cancellationToken)).ToMaybe() ?? Maybe<Xamarin.Essentials.Location>.Nothing;
        }
    }
}
