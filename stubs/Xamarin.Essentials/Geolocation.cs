// Stands in for Xamarin.Essentials Geolocation: the headless device stands still at one fixed position.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Geolocation
    {
        /// <summary>The device's position: Trafalgar Square, London.</summary>
        private const double FixedLatitude = 51.5080;
        private const double FixedLongitude = -0.1281;

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(FixedLocation());

        /// <summary>
        /// Ignores the request's accuracy and timeout and returns the fixed position at once;
        /// Xamarin.Essentials queries the device and honours the timeout.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            cancelToken.ThrowIfCancellationRequested();
            return Task.FromResult(FixedLocation());
        }

        private static Location FixedLocation() => new Location(FixedLatitude, FixedLongitude);
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; }

        public TimeSpan Timeout { get; }
    }

    public enum GeolocationAccuracy
    {
        High
    }
}
