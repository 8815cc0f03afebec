/*
 * Builds map regions: one that frames both the dog and the phone, one that fits a whole route, and
 * a fixed default. The first asks the phone location service for a position and, if that fails,
 * falls back to centring on the dog with its accuracy as the radius.
 */
using System;
using AlviVel.Common.Extensions;
using AlviVel.Common.Location;
using AlviVel.Maybe;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;

namespace AlviVel.Mobile.UI.Services.DeviceLocator
{
    public class LocationPointCalculator : ILocationPointCalculator
    {
        private readonly IPhoneGeoLocationService _phoneLocationService;

        public LocationPointCalculator(IPhoneGeoLocationService phoneLocationService) => _phoneLocationService = phoneLocationService;

        public async Task<MapSpan> GetPositionBetweenPointsOrFallback(GeoPoint locationOfDog,
            CancellationToken cancellationToken)
        {
            var resultOfGetPhoneLocation = await _phoneLocationService.GetLocationOfPhone(cancellationToken);

            // On failure the region is centred on the dog, and its reported accuracy, converted to
            // metres, becomes the radius.
            if (resultOfGetPhoneLocation.Failed)
                return MapSpan.FromCenterAndRadius(new Position(locationOfDog.Latitude, locationOfDog.Longitude),
                    Distance.FromMeters(locationOfDog.Accuracy.In(Common.UnitOfMeasure.DistanceUnit.Metre)));

            //STARTING FROM DEFAULT
            var latitudeCentrePoint = locationOfDog.Latitude;
            var longitudeCentrePoint = locationOfDog.Longitude;
            var accuracy = locationOfDog.Accuracy;

            // The dog's position and accuracy are the defaults; the lambda replaces them when a
            // phone location is present.
            resultOfGetPhoneLocation.Data.Do(locationOfPhone =>
            {
                var latitudeOfPhone = locationOfPhone.Latitude;
                var longitudeOfPhone = locationOfPhone.Longitude;
                var latitudeOfDog = locationOfDog.Latitude;
                var longitudeOfDog = locationOfDog.Longitude;

                // The centre is the midpoint on each axis, e.g. phone 51.0 and dog 52.0 gives
                // 51.5.
                latitudeCentrePoint = GetCentrePoint(latitudeOfPhone, latitudeOfDog);
                longitudeCentrePoint = GetCentrePoint(longitudeOfPhone, longitudeOfDog);

                var distance = Xamarin.Essentials.Location.CalculateDistance(latitudeOfPhone, longitudeOfPhone, latitudeOfDog, longitudeOfDog, Xamarin.Essentials.DistanceUnits.Kilometers);
                // The phone-to-dog distance becomes the radius; e.g. 2 km gives a 2000 m radius
                // centred between the two.
                accuracy = Common.UnitOfMeasure.Distance.From(Common.UnitOfMeasure.DistanceUnit.Kilometre, distance);
            });

            return MapSpan.FromCenterAndRadius(new Position(latitudeCentrePoint, longitudeCentrePoint),
                   Distance.FromMeters(accuracy.In(Common.UnitOfMeasure.DistanceUnit.Metre)));
        }

        public MapSpan GetMapSpanOfCompleteRoute(List<GeoPoint> geoPoints, double adjustedZoom)
        {
            // Min and Max throw on an empty list, so at least one point is needed.
            double minLat = geoPoints.Select(p => p.Latitude).Min();
            double minLong = geoPoints.Select(p => p.Longitude).Min();
            double maxLat = geoPoints.Select(p => p.Latitude).Max();
            double maxLong = geoPoints.Select(p => p.Longitude).Max();

            var center = new Position((minLat + maxLat) / 2, (minLong + maxLong) / 2);

            // The span covers the bounding box, e.g. latitudes 51.0 to 51.2 give centre 51.1 and
            // 0.2 degrees; WithZoom then rescales it by adjustedZoom.
            var mapSpan = new MapSpan(center, maxLat - minLat, maxLong - minLong);

            var zoomedSpan = mapSpan.WithZoom(adjustedZoom);

            return zoomedSpan;
        }

        public MapSpan DefaultPosition()
        {
            // A fixed centre with a 600 km radius.
            MapSpan centerOnUk = MapSpan.FromCenterAndRadius(new Position(54.462077, -3.898469), Distance.FromKilometers(600));
            return centerOnUk;
        }

        /// <summary>
        /// Order of the arguments does not matter: it is the smaller value plus half the gap.
        /// </summary>
        private double GetCentrePoint(double x, double y) => (Math.Min(x, y)) + ((Math.Max(x, y) - Math.Min(x, y)) / 2);
    }
}
