/*
 * Declares map span helpers: an async span around a dog location that takes a cancellation token,
 * a default span, and a span covering a list of route points with an adjusted zoom.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Location;
using Xamarin.Forms.Maps;

namespace AlviVel.Mobile.UI.Services.DeviceLocator
{
    public interface ILocationPointCalculator
    {
        Task<MapSpan> GetPositionBetweenPointsOrFallback(GeoPoint locationOfDog, CancellationToken cancellationToken);

        MapSpan DefaultPosition();
        MapSpan GetMapSpanOfCompleteRoute(List<GeoPoint> geoPoints, double adjustedZoom);
    }
}
