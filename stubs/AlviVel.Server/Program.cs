// Stand-in for the AlviVel backend services: one ASP.NET Core host serving every service the app calls, state in memory.
//
// Base URL per buildconfig.xml key (server started with --urls http://127.0.0.1:5080):
//   pp-auth-base-url           http://127.0.0.1:5080/identity/     (must end with '/': the legacy auth client appends "accountapi/...")
//   pp-api-base-url            http://127.0.0.1:5080/legacy        (no trailing '/': Refit prepends the base path to "/Users/...")
//   pp-handler-base-url        http://127.0.0.1:5080/handler
//   pp-activity-api-base-url   http://127.0.0.1:5080/activity
//   pp-award-api-base-url      http://127.0.0.1:5080/award
//   pp-insurance-api-base-url  http://127.0.0.1:5080/insurance
//   pp-location-api-base-url   http://127.0.0.1:5080/location      (no trailing '/': the hub URL is this + "/AlviVelLocationHub")
//   pp-pack-api-base-url       http://127.0.0.1:5080/pack
//   pp-servicemessage-base-url http://127.0.0.1:5080/storage
//   pp-iot-hub-host            127.0.0.1:5080                       (device client posts to /devices/{id}/messages/events)
//   pp-secret                  the same value as this server's "pp-secret" setting (appsettings.json, --pp-secret=..., or env PP_SECRET);
//                              HS256 in IdentityModel 6.35 needs at least 32 ASCII characters
//
// Settings: "pp-secret" (client-secret tokens), "UpgradeCheck:MinimumAppVersion" / "UpgradeCheck:MinimumAppBuildNumber"
// (env UpgradeCheck__MinimumAppVersion, ...) for the forced-upgrade check, "AccessTokenLifetimeSeconds",
// "ServiceMessage" (initial text of the service-status file), "LostContactMultiplier" (a GPS monitor has lost contact once
// it has not reported for its cadence times this). POST /stand-in/clock/{hours} moves the stand-in's clock. Codes the server would e-mail are written to the console
// and kept at GET /stand-in/mail/{email}; push registrations by tag at GET /stand-in/push/{tag}. Remote messages (tier change, low battery, lost contact) are sent to users as the
// back office sends them: POST /handler/RemoteMessage (HandlerRoutes).
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public static partial class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSignalR().AddNewtonsoftJsonProtocol();
            builder.Services.Configure<Microsoft.AspNetCore.Routing.RouteOptions>(o => o.LowercaseUrls = false);
            var app = builder.Build();

            Settings.Load(app.Configuration);
            Seed.Breeds();

            app.MapGet("/", () => Results.Text("AlviVel backend stand-in"));
            // What the server would have e-mailed (verification codes, shares, account closure), newest last.
            app.MapGet("/stand-in/mail/{email}", (string email) =>
            {
                lock (Db.Sync)
                    return Json.Ok(Db.Outbox.Where(m => string.Equals(m.To, email, StringComparison.OrdinalIgnoreCase)).ToList());
            });
            // The push registrations (installation id, token, platform, tags) that carry a tag, e.g. user_{userId}: where the
            // server would send that tag's notifications.
            app.MapGet("/stand-in/push/{tag}", (string tag) =>
            {
                lock (Db.Sync)
                    return Json.Ok(Db.PushRegistrations
                        .Where(r => (r.Value["Tags"] as JArray)?.Any(t => (string)t == tag) == true)
                        .ToDictionary(r => r.Key.ToString("D"), r => r.Value));
            });
            // Moves the stand-in's clock on by the given hours (back when negative), as time passing would.
            app.MapPost("/stand-in/clock/{hours:double}", (double hours) =>
            {
                lock (Db.Sync) Settings.ClockOffset += TimeSpan.FromHours(hours);
                return Json.Ok(Settings.UtcNow);
            });
            IdentityRoutes.Map(app.MapGroup("/identity"));
            LegacyRoutes.Map(app.MapGroup("/legacy"));
            HandlerRoutes.Map(app.MapGroup("/handler"));
            ActivityRoutes.Map(app.MapGroup("/activity"), app);
            AwardRoutes.Map(app.MapGroup("/award"));
            PackRoutes.Map(app.MapGroup("/pack"));
            StorageRoutes.Map(app.MapGroup("/storage"));
            MapTypedServices(app);

            app.Run();
        }

        /// <summary>
        /// Routes whose shapes come from the DTO projects on top of AlviVel.Common (activity, insurance, location);
        /// implemented in TypedServices.cs.
        /// </summary>
        static partial void MapTypedServices(WebApplication app);
    }

    /// <summary>
    /// Server settings read once at start.
    /// </summary>
    public static class Settings
    {
        public static string ClientSecret { get; private set; }
        public static string MinimumAppVersion { get; private set; }
        public static int MinimumAppBuildNumber { get; private set; }
        public static int AccessTokenLifetimeSeconds { get; private set; } = 3600;
        public static double LostContactMultiplier { get; private set; } = 1.5;
        public static TimeSpan ClockOffset { get; set; }

        /// <summary>
        /// The stand-in's clock, which dates what it stores: the real one moved by /stand-in/clock, so that what the app
        /// does once time has passed can be tried. Sign-in tokens keep the real clock.
        /// </summary>
        public static DateTime UtcNow => DateTime.UtcNow + ClockOffset;

        public static void Load(IConfiguration config)
        {
            ClientSecret = config["pp-secret"] ?? config["PP_SECRET"];
            MinimumAppVersion = config["UpgradeCheck:MinimumAppVersion"];
            MinimumAppBuildNumber = int.TryParse(config["UpgradeCheck:MinimumAppBuildNumber"], out var build) ? build : 0;
            if (int.TryParse(config["AccessTokenLifetimeSeconds"], out var lifetime) && lifetime > 0)
                AccessTokenLifetimeSeconds = lifetime;
            if (double.TryParse(config["LostContactMultiplier"], NumberStyles.Float, CultureInfo.InvariantCulture, out var multiplier))
                LostContactMultiplier = multiplier;
            Db.ServiceMessage = config["ServiceMessage"] ?? "";
            if (string.IsNullOrEmpty(ClientSecret))
                Console.WriteLine("stand-in: no pp-secret configured; client-secret token requests will be refused");
        }
    }

    /// <summary>
    /// JSON in and out with Newtonsoft default settings, as the app's serialiser uses them.
    /// </summary>
    public static class Json
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings();

        public static string Serialise(object value) => JsonConvert.SerializeObject(value, Settings);

        public static IResult Ok(object value, int status = 200) =>
            Results.Content(Serialise(value), "application/json", Encoding.UTF8, status);

        public static async Task<string> Body(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body, Encoding.UTF8))
                return await reader.ReadToEndAsync();
        }

        public static async Task<T> Read<T>(HttpRequest request)
        {
            var body = await Body(request);
            return string.IsNullOrWhiteSpace(body) ? default : JsonConvert.DeserializeObject<T>(body, Settings);
        }

        public static async Task<JObject> ReadObject(HttpRequest request)
        {
            var body = await Body(request);
            return string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
        }

        public static IResult Error(int status, string message) => Ok(new { Message = message }, status);
    }
}
