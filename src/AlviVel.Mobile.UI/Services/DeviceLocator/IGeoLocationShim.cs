/*
 * Declares two async geolocation calls, each returning a Maybe of Location; only GetLocation takes
 * a request and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Maybe;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.DeviceLocator
{
    public interface IGeoLocationShim
    {
        /// <summary>
        /// Location is fully qualified because, inside AlviVel.Mobile.UI.Services, the bare name
        /// resolves to the Services.Location namespace.
        /// </summary>
        Task<Maybe<Xamarin.Essentials.Location>> GetLocation(GeolocationRequest request, CancellationToken cancellationToken);
        Task<Maybe<Xamarin.Essentials.Location>> GetLastKnownLocation();
    }
}
