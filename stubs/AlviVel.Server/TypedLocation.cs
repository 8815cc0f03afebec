// Stand-in for the AlviVel location service: GPS monitors, live tracking, walks, and the SignalR location hub.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Location;
using AlviVel.Common.Location.Utilities;
using AlviVel.Common.Location.Utilities.LostContact;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Location.AppService.DataTransfer.Dtos;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists;
using AlviVel.Location.AppService.DataTransfer.RealTime.Dto.Grouping;
using AlviVel.Maybe;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public class GpsMonitor
    {
        public Guid Id { get; set; }
        public int CommunicationId { get; set; }
        public string SerialNumber { get; set; }
        public Guid? DogId { get; set; }
        public Guid UserId { get; set; }
        public (double Latitude, double Longitude, double Accuracy, DateTime Time)? Position { get; set; }
        public double BatteryFraction { get; set; } = 1;
        public bool Charging { get; set; }
        public DateTime? LastReceived { get; set; }
        public DateTime? LastSent { get; set; }
        public DateTime? LastActivity { get; set; }
        public PhoneHomeCadence Cadence { get; set; } = PhoneHomeCadence.Standard;
        public LiveTrackingReason Reason { get; set; } = LiveTrackingReason.None;
        public GpsSynchronisationState GpsState { get; set; } = GpsSynchronisationState.Idle;
        public SignalStrength Signal { get; set; } = SignalStrength.Three;
    }

    public class WalkRecord
    {
        public Guid DogId { get; set; }
        public DateTime StartedAt { get; set; }
        public DateTime? EndedAt { get; set; }
        public List<(double Latitude, double Longitude, double Accuracy, DateTime Time)> Waypoints { get; } = new List<(double, double, double, DateTime)>();
    }

    /// <summary>
    /// The SignalR hub: a subscriber to a dog gets its monitor now and on every change.
    /// </summary>
    public class LocationHub : Hub
    {
        [HubMethodName("subscribeToChanges")]
        public async Task SubscribeToChanges(SubscriptionRequest request)
        {
            var account = Auth.Caller(Context.GetHttpContext());
            if (account?.UserId == null || request == null || account.UserId != request.UserId) throw new HubException("Not signed in as that user");
            LiveMonitorUpdate update;
            lock (Db.Sync)
            {
                if (!Db.DogOwners.TryGetValue(request.DogId, out var owners) || !owners.Contains(request.UserId)) throw new HubException("Unknown dog");
                update = TypedLocation.Update(request.DogId);
            }

            await Groups.AddToGroupAsync(Context.ConnectionId, TypedLocation.Group(request.DogId));
            await Clients.Caller.SendAsync("subscriptionAcknowledged", update);
        }

        [HubMethodName("unsubscribeFromChanges")]
        public Task UnsubscribeFromChanges(UnsubscribeRequest request) =>
            request == null ? Task.CompletedTask : Groups.RemoveFromGroupAsync(Context.ConnectionId, TypedLocation.Group(request.DogId));
    }

    public static class TypedLocation
    {
        public static readonly Dictionary<string, GpsMonitor> Monitors = new Dictionary<string, GpsMonitor>(StringComparer.OrdinalIgnoreCase);
        public static readonly List<WalkRecord> Walks = new List<WalkRecord>();
        private static IHubContext<LocationHub> _hub;

        public static void Map(RouteGroupBuilder routes, WebApplication app)
        {
            _hub = app.Services.GetRequiredService<IHubContext<LocationHub>>();
            routes.MapHub<LocationHub>("/AlviVelLocationHub");
            ActivityRoutes.OtherDevice = DeviceMessage;

            routes.MapPut("/api/{version:int}/user/{u:guid}/dog/{d:guid}/monitor/keepAlive", (HttpContext ctx, int version, Guid u, Guid d) =>
                WithMonitor(ctx, u, d, m => m.LastSent = Settings.UtcNow));
            routes.MapPut("/api/{version:int}/user/{u:guid}/dog/{d:guid}/livetracking/start/walk", (HttpContext ctx, int version, Guid u, Guid d) =>
                WithMonitor(ctx, u, d, m => StartTracking(m, d, LiveTrackingReason.OnWalk)));
            routes.MapPut("/api/user/{u:guid}/dog/{d:guid}/livetracking/start/find", (HttpContext ctx, Guid u, Guid d) =>
                WithMonitor(ctx, u, d, m => StartTracking(m, d, LiveTrackingReason.FindMyDog)));
            routes.MapPut("/api/user/{u:guid}/dog/{d:guid}/livetracking/stop", (HttpContext ctx, Guid u, Guid d) =>
                WithMonitor(ctx, u, d, m =>
                {
                    foreach (var walk in Walks.Where(w => w.DogId == d && w.EndedAt == null)) walk.EndedAt = Settings.UtcNow;
                    m.Reason = LiveTrackingReason.None;
                    m.GpsState = GpsSynchronisationState.Idle;
                }));
            routes.MapPut("/api/user/{u:guid}/dog/{d:guid}/monitor/updatePermanentCadence", (HttpContext ctx, Guid u, Guid d, string cadence) =>
            {
                if (!Enum.TryParse<PhoneHomeCadence>(cadence, true, out var parsed)) return Json.Error(400, "Unknown cadence");
                return WithMonitor(ctx, u, d, m => m.Cadence = parsed);
            });
            routes.MapGet("/api/user/{u:guid}/dog/{d:guid}/monitor/batterycheck", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var monitor = MonitorOf(d);
                    return monitor == null ? Results.NotFound() : Json.Ok(!monitor.Charging && monitor.BatteryFraction < 0.2);
                }
            });

            routes.MapGet("/api/user/{u:guid}/dog/{d:guid}/walks/overview", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var membership = Db.HasMembership(d);
                    var walks = Walks.Where(w => w.DogId == d).ToList();
                    if (walks.Count == 0) return Json.Ok(new WalkHistoryDto(new WalkHistoryState.NoWalksRecorded(membership, !membership)));
                    var latest = walks.Max(w => w.StartedAt);
                    return Json.Ok(new WalkHistoryDto(new WalkHistoryState.HasWalks(membership, MonthsFrom(d, new DateTime(latest.Year, latest.Month, 1), 3))));
                }
            });
            routes.MapGet("/api/user/{u:guid}/dog/{d:guid}/walks/months", (HttpContext ctx, Guid u, Guid d, string lastKnownDate) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                if (!ActivityRoutes.TryDate(lastKnownDate, out var last)) return Json.Error(400, "lastKnownDate is required");
                lock (Db.Sync)
                {
                    var older = Walks.Where(w => w.DogId == d && w.StartedAt < new DateTime(last.Year, last.Month, 1)).ToList();
                    if (older.Count == 0) return Json.Ok(new List<MonthOfWalks>());
                    return Json.Ok(MonthsFrom(d, new DateTime(last.Year, last.Month, 1).AddMonths(-1), 3));
                }
            });
            routes.MapGet("/api/user/{u:guid}/dog/{d:guid}/walks", (HttpContext ctx, Guid u, Guid d, string month) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                if (!ActivityRoutes.TryDate(month, out var monthDate)) return Json.Error(400, "month is required");
                lock (Db.Sync) return Json.Ok(WalksIn(d, new DateTime(monthDate.Year, monthDate.Month, 1)));
            });
            routes.MapGet("/api/user/{u:guid}/dog/{d:guid}/walk", (HttpContext ctx, Guid u, Guid d, string startedAt) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                if (!ActivityRoutes.TryTime(startedAt, out var started)) return Json.Error(400, "startedAt is required");
                lock (Db.Sync)
                {
                    var walk = Find(d, started);
                    if (walk == null) return Results.NotFound();
                    var ended = walk.EndedAt ?? Settings.UtcNow;
                    var steps = Activity.Steps(d, walk.StartedAt, ended);
                    var minutes = Activity.Blocks(d, walk.StartedAt, ended).Sum(b => b.Walking + b.Running + b.Playing);
                    Maybe<ActivityDuringWalk> activity = steps > 0 || minutes > 0
                        ? new ActivityDuringWalk((int) Math.Round(minutes * Activity.WeightKg(dog) * 0.08), steps,
                            Distance.From(DistanceUnit.Metre, Math.Max(Activity.Metres(dog, steps), PathMetres(walk))))
                        : Maybe<ActivityDuringWalk>.Nothing;
                    return Json.Ok(new WalkPageDto(walk.StartedAt.ToUtcTime(), ended.ToUtcTime(),
                        new TimeZoneName(string.IsNullOrEmpty(dog.IanaTimeZoneName) ? "Etc/UTC" : dog.IanaTimeZoneName),
                        walk.Waypoints.Select(GeoPointOf).ToList(), activity));
                }
            });
            routes.MapDelete("/api/user/{u:guid}/dog/{d:guid}/walk/delete", (HttpContext ctx, Guid u, Guid d, string startedAt) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                if (!ActivityRoutes.TryTime(startedAt, out var started)) return Json.Error(400, "startedAt is required");
                lock (Db.Sync)
                {
                    var walk = Find(d, started);
                    if (walk == null) return Results.NotFound();
                    Walks.Remove(walk);
                    return Results.Ok();
                }
            });
        }

        public static string Group(Guid dogId) => "dog:" + dogId;

        public static GpsMonitor MonitorOf(Guid dogId) => Monitors.Values.FirstOrDefault(m => m.DogId == dogId);

        public static LiveMonitorUpdate Update(Guid dogId)
        {
            var monitor = MonitorOf(dogId);
            return new LiveMonitorUpdate(dogId, monitor == null ? null : ToDto(monitor));
        }

        public static LocationMonitor ToDto(GpsMonitor monitor)
        {
            var interval = Interval(monitor);
            Maybe<GeoPoint> position = monitor.Position == null ? Maybe<GeoPoint>.Nothing : GeoPointOf(monitor.Position.Value);
            Maybe<ContactTimings> timings = monitor.LastReceived == null
                ? Maybe<ContactTimings>.Nothing
                : new ContactTimings((monitor.LastSent ?? monitor.LastReceived.Value).ToUtcTime(), monitor.LastReceived.Value.ToUtcTime(), monitor.LastReceived.Value.Add(interval).ToUtcTime());
            Maybe<UtcTime> lastActivity = monitor.LastActivity == null ? Maybe<UtcTime>.Nothing : monitor.LastActivity.Value.ToUtcTime();
            return new LocationMonitor(monitor.Id, new MonitorVersion(MonitorModelVersion.PP05, Maybe<string>.Nothing, Maybe<string>.Nothing),
                new BatteryInfo(monitor.Charging, monitor.BatteryFraction), position, monitor.GpsState, timings, monitor.Signal, LostContact(monitor),
                lastActivity, monitor.CommunicationId, monitor.SerialNumber, monitor.Cadence, monitor.Reason);
        }

        /// <summary>
        /// Sends the dog's monitor to everyone subscribed to it.
        /// </summary>
        public static void Push(Guid dogId)
        {
            LiveMonitorUpdate update;
            lock (Db.Sync) update = Update(dogId);
            _ = _hub?.Clients.Group(Group(dogId)).SendAsync("monitorChanged", update);
        }

        /// <summary>
        /// A GPS monitor reporting to the IoT hub by serial number: {"Latitude", "Longitude", "AccuracyMetres",
        /// "BatteryLevelFraction", "IsCharging", "SignalStrength"} (each optional). Positions during a walk become its waypoints.
        /// </summary>
        private static bool DeviceMessage(string serialNumber, JObject body)
        {
            Guid? dogId;
            lock (Db.Sync)
            {
                if (!Monitors.TryGetValue(serialNumber, out var monitor)) return false;
                var now = Settings.UtcNow;
                monitor.LastReceived = now;
                if (body["BatteryLevelFraction"] != null) monitor.BatteryFraction = Math.Clamp(body.Value<double>("BatteryLevelFraction"), 0, 1);
                if (body["IsCharging"] != null) monitor.Charging = body.Value<bool>("IsCharging");
                if (body["SignalStrength"] != null && Enum.TryParse<SignalStrength>(body.Value<string>("SignalStrength"), true, out var signal)) monitor.Signal = signal;
                if (body["Latitude"] != null && body["Longitude"] != null)
                {
                    var point = (body.Value<double>("Latitude"), body.Value<double>("Longitude"), body.Value<double?>("AccuracyMetres") ?? 10, now);
                    if (monitor.Position != null && PathMetres(monitor.Position.Value, point) > 20) monitor.LastActivity = now;
                    monitor.Position = point;
                    // The GPS stays on (located) only while live tracking; a position sent on the monitor's cadence leaves it idle.
                    monitor.GpsState = monitor.Reason != LiveTrackingReason.None ? GpsSynchronisationState.Located : GpsSynchronisationState.Idle;
                    foreach (var walk in Walks.Where(w => w.DogId == monitor.DogId && w.EndedAt == null)) walk.Waypoints.Add(point);
                }

                dogId = monitor.DogId;
            }

            if (dogId != null) Push(dogId.Value);
            return true;
        }

        private static IResult WithMonitor(HttpContext ctx, Guid u, Guid d, Action<GpsMonitor> change)
        {
            var denied = Auth.RequireDog(ctx, u, d, out _);
            if (denied != null) return denied;
            lock (Db.Sync)
            {
                var monitor = MonitorOf(d);
                if (monitor == null) return Json.Error(404, "The dog has no GPS monitor");
                change(monitor);
            }

            Push(d);
            return Results.Ok();
        }

        private static void StartTracking(GpsMonitor monitor, Guid dogId, LiveTrackingReason reason)
        {
            monitor.Reason = reason;
            monitor.LastSent = Settings.UtcNow;
            if (monitor.GpsState == GpsSynchronisationState.Idle) monitor.GpsState = GpsSynchronisationState.TurningOn;
            // Recording walks is a membership feature (the app's record-walks advert): without one the walk is tracked live, not kept.
            if (reason == LiveTrackingReason.OnWalk && Db.HasMembership(dogId) && !Walks.Any(w => w.DogId == dogId && w.EndedAt == null))
                Walks.Add(new WalkRecord { DogId = dogId, StartedAt = Db.Seconds(Settings.UtcNow) });
        }

        private static TimeSpan Interval(GpsMonitor monitor) =>
            monitor.Reason != LiveTrackingReason.None ? TimeSpan.FromSeconds(10) : CadenceInterval(monitor);

        private static TimeSpan CadenceInterval(GpsMonitor monitor) =>
            monitor.Cadence == PhoneHomeCadence.Urgent ? TimeSpan.FromMinutes(1)
            : monitor.Cadence == PhoneHomeCadence.Economy ? TimeSpan.FromMinutes(30)
            : TimeSpan.FromMinutes(10);

        /// <summary>
        /// Lost once the monitor has not reported for its cadence times the multiplier (AlviVel.Common's rule on the stand-in's
        /// clock); the cut-offs are those the app words the time since contact with by default.
        /// </summary>
        private static Maybe<LostContactInfo> LostContact(GpsMonitor monitor)
        {
            if (monitor.LastReceived == null) return Maybe<LostContactInfo>.Nothing;
            var last = monitor.LastReceived.Value;
            var timings = new ContactTimings(last.ToUtcTime(), last.ToUtcTime(), last.Add(CadenceInterval(monitor)).ToUtcTime());
            return new LostContactCalculator(new StandInClock(), new LostContactMultiplierProvider(Settings.LostContactMultiplier)).HasLostContact(timings)
                ? new LostContactInfo(2, 59, 59, 23)
                : Maybe<LostContactInfo>.Nothing;
        }

        private sealed class StandInClock : ITimeNow
        {
            public UtcTime UtcNow => Settings.UtcNow.ToUtcTime();

            public LocalTime LocalNow(TimeZoneInfo timeZoneInfo) => new LocalTime(UtcNow, timeZoneInfo);

            public Date DateNow(TimeZoneInfo timeZoneInfo) => LocalNow(timeZoneInfo).Date;
        }

        private static List<MonthOfWalks> MonthsFrom(Guid dogId, DateTime month, int count)
        {
            var months = new List<MonthOfWalks>();
            for (var i = 0; i < count; i++, month = month.AddMonths(-1))
            {
                var walks = WalksIn(dogId, month);
                months.Add(walks.Count == 0 ? MonthOfWalks.Empty(month.ToDate()) : MonthOfWalks.WithWalks(month.ToDate(), walks));
            }

            return months;
        }

        private static List<WalkListItem> WalksIn(Guid dogId, DateTime month) =>
            Walks.Where(w => w.DogId == dogId && w.StartedAt >= month && w.StartedAt < month.AddMonths(1))
                .OrderByDescending(w => w.StartedAt)
                .Select(w => new WalkListItem(w.StartedAt.ToUtcTime(), PlaceName(w)))
                .ToList();

        private static string PlaceName(WalkRecord walk) =>
            walk.Waypoints.Count == 0
                ? "Walk"
                : string.Format(CultureInfo.InvariantCulture, "Near {0:0.000}, {1:0.000}", walk.Waypoints[0].Latitude, walk.Waypoints[0].Longitude);

        private static WalkRecord Find(Guid dogId, DateTime startedAt) =>
            Walks.FirstOrDefault(w => w.DogId == dogId && Math.Abs((w.StartedAt - startedAt).TotalSeconds) < 1);

        private static GeoPoint GeoPointOf((double Latitude, double Longitude, double Accuracy, DateTime Time) point) =>
            new GeoPoint(point.Latitude, point.Longitude, Distance.From(DistanceUnit.Metre, point.Accuracy), point.Time.ToUtcTime());

        private static double PathMetres(WalkRecord walk) =>
            walk.Waypoints.Zip(walk.Waypoints.Skip(1), (from, to) => PathMetres(from, to)).Sum();

        /// <summary>
        /// Great-circle distance between two points.
        /// </summary>
        private static double PathMetres((double Latitude, double Longitude, double, DateTime) from, (double Latitude, double Longitude, double, DateTime) to)
        {
            const double earthRadius = 6371000;
            double Rad(double deg) => deg * Math.PI / 180;
            var dLat = Rad(to.Latitude - from.Latitude);
            var dLon = Rad(to.Longitude - from.Longitude);
            var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(Rad(from.Latitude)) * Math.Cos(Rad(to.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * earthRadius * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }
    }
}
