// Stand-in for the AlviVel backend: the in-memory state shared by all services, and the caller checks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AlviVel.Common.Legacy.DTO;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public class Account
    {
        public Guid AuthId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool Verified { get; set; }
        public string Code { get; set; }
        public int FailedVerifications { get; set; }
        public string ResetToken { get; set; }
        public Guid? UserId { get; set; }
    }

    public class Photo
    {
        public byte[] Bytes { get; set; }
        public string ContentType { get; set; }
    }

    public class Mail
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime SentAt { get; set; }
    }

    /// <summary>
    /// One occurrence the SDK sync pushed to /Data: a timed value of a property of a parent object.
    /// </summary>
    public class OccurrenceEntry
    {
        public Guid UserId { get; set; }
        public Guid ParentId { get; set; }
        public string ParentAlias { get; set; }
        public string PropertyName { get; set; }
        public string DataAlias { get; set; }
        public DateTime Time { get; set; }
        public DateTime ActionTime { get; set; }
        public JToken Occurrence { get; set; }
        public bool Deleted { get; set; }
    }

    public class RemoteMessageEntry
    {
        public Guid Id { get; set; }
        public string TypeName { get; set; }
        public JToken Value { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class PointsEntry
    {
        public string Description { get; set; }
        public int Amount { get; set; }
        public DateTime Time { get; set; }
        public string Key { get; set; }
    }

    public class MembershipEntry
    {
        public Guid Id { get; set; }
        public Guid DogId { get; set; }
        public Guid UserId { get; set; }
        public string Origin { get; set; }
        /// <summary>The store transaction that pays for an "App" membership.</summary>
        public string TransactionId { get; set; }
        public DateTime StartedAt { get; set; }
        public DateTime? EndsAt { get; set; }
    }

    public static class Db
    {
        public static readonly object Sync = new object();

        public static readonly Dictionary<Guid, Account> Accounts = new Dictionary<Guid, Account>();
        public static readonly Dictionary<string, Guid> RefreshTokens = new Dictionary<string, Guid>();
        public static readonly Dictionary<Guid, User> Users = new Dictionary<Guid, User>();
        public static readonly Dictionary<Guid, Dog> Dogs = new Dictionary<Guid, Dog>();
        public static readonly Dictionary<Guid, List<Guid>> DogOwners = new Dictionary<Guid, List<Guid>>();
        public static readonly List<DogBreed> Breeds = new List<DogBreed>();
        public static readonly Dictionary<Guid, Monitor> Monitors = new Dictionary<Guid, Monitor>();
        public static readonly Dictionary<Guid, Guid> MonitorOwners = new Dictionary<Guid, Guid>();
        public static readonly Dictionary<Guid, Photo> Photos = new Dictionary<Guid, Photo>();
        public static readonly List<UserTraceEvent> Events = new List<UserTraceEvent>();
        public static readonly Dictionary<Guid, Address> Addresses = new Dictionary<Guid, Address>();
        public static readonly Dictionary<Guid, Guid> AddressOwners = new Dictionary<Guid, Guid>();
        public static readonly Dictionary<Guid, SortedDictionary<DateTime, ActivityBlock>> ActivityBlocks = new Dictionary<Guid, SortedDictionary<DateTime, ActivityBlock>>();
        public static readonly Dictionary<Guid, SortedDictionary<DateTime, StepBlockDto>> StepBlocks = new Dictionary<Guid, SortedDictionary<DateTime, StepBlockDto>>();
        public static readonly List<OccurrenceEntry> Occurrences = new List<OccurrenceEntry>();
        public static readonly Dictionary<Guid, (string Alias, JToken Data)> BasicObjects = new Dictionary<Guid, (string, JToken)>();
        public static readonly Dictionary<Guid, Guid> FoodSelections = new Dictionary<Guid, Guid>();
        public static readonly Dictionary<Guid, List<RemoteMessageEntry>> RemoteMessages = new Dictionary<Guid, List<RemoteMessageEntry>>();
        public static readonly Dictionary<Guid, JObject> PushRegistrations = new Dictionary<Guid, JObject>();
        public static readonly Dictionary<Guid, MembershipEntry> Memberships = new Dictionary<Guid, MembershipEntry>();
        public static readonly Dictionary<Guid, List<PointsEntry>> Points = new Dictionary<Guid, List<PointsEntry>>();
        public static readonly Dictionary<Guid, JObject> DeviceSettings = new Dictionary<Guid, JObject>();
        public static readonly List<Mail> Outbox = new List<Mail>();
        public static readonly Dictionary<string, DateTime> Modified = new Dictionary<string, DateTime>();

        public static string ServiceMessage = "";
        public static DateTime ServiceMessageModified = Seconds(Settings.UtcNow);

        public static DateTime Seconds(DateTime time) =>
            new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);

        /// <summary>
        /// Marks a resource changed now; each change moves its time on by at least a second, since
        /// Last-Modified carries whole seconds.
        /// </summary>
        public static DateTime Touch(string key)
        {
            var now = Seconds(Settings.UtcNow);
            if (Modified.TryGetValue(key, out var previous) && previous >= now) now = previous.AddSeconds(1);
            Modified[key] = now;
            return now;
        }

        public static DateTime ModifiedAt(string key) =>
            Modified.TryGetValue(key, out var at) ? at : Touch(key);

        public static void TouchDog(Guid dogId)
        {
            Touch("dog:" + dogId);
            if (DogOwners.TryGetValue(dogId, out var owners))
                foreach (var owner in owners) Touch("dogs:" + owner);
        }

        public static IEnumerable<Dog> DogsOf(Guid userId) =>
            DogOwners.Where(o => o.Value.Contains(userId) && Dogs.ContainsKey(o.Key)).Select(o => Dogs[o.Key]);

        public static Account AccountOfUser(Guid userId) => Accounts.Values.FirstOrDefault(a => a.UserId == userId);

        public static void SendMail(string to, string subject, string body)
        {
            Outbox.Add(new Mail { To = to, Subject = subject, Body = body, SentAt = Settings.UtcNow });
            Console.WriteLine($"stand-in mail to {to}: {subject}: {body}");
        }

        public static TimeZoneInfo ZoneOf(Dog dog)
        {
            try
            {
                if (!string.IsNullOrEmpty(dog?.IanaTimeZoneName))
                    return TimeZoneInfo.FindSystemTimeZoneById(dog.IanaTimeZoneName);
            }
            catch (Exception)
            {
            }

            return TimeZoneInfo.Utc;
        }

        public static DogBreed BreedOf(Dog dog) =>
            Breeds.FirstOrDefault(b => b.Id == dog?.Breed?.Id) ?? dog?.Breed ?? DogBreed.MixedBreedMedium;

        public static bool HasMembership(Guid dogId) =>
            Memberships.TryGetValue(dogId, out var m) && (m.EndsAt == null || m.EndsAt > Settings.UtcNow);
    }

    /// <summary>
    /// Access tokens (JWT with sub = auth id and exp), refresh tokens, and the checks on who calls.
    /// </summary>
    public static class Auth
    {
        private static readonly byte[] SigningKey = RandomNumberGenerator.GetBytes(32);

        public static string AccessToken(Account account, string scope)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var header = new JObject { ["alg"] = "HS256", ["typ"] = "JWT" };
            var payload = new JObject
            {
                ["iss"] = "AlviVel.Server",
                ["sub"] = account.AuthId.ToString("D"),
                ["email"] = account.Email,
                ["client_id"] = "AlviVelApp",
                ["scope"] = scope ?? "",
                ["nbf"] = now,
                ["iat"] = now,
                ["exp"] = now + Settings.AccessTokenLifetimeSeconds
            };
            var unsigned = Base64Url(Encoding.UTF8.GetBytes(header.ToString(Newtonsoft.Json.Formatting.None))) + "." +
                           Base64Url(Encoding.UTF8.GetBytes(payload.ToString(Newtonsoft.Json.Formatting.None)));
            using (var hmac = new HMACSHA256(SigningKey))
                return unsigned + "." + Base64Url(hmac.ComputeHash(Encoding.ASCII.GetBytes(unsigned)));
        }

        public static string NewRefreshToken(Account account)
        {
            var token = Base64Url(RandomNumberGenerator.GetBytes(32));
            Db.RefreshTokens[token] = account.AuthId;
            return token;
        }

        /// <summary>
        /// The account behind a valid, unexpired access token; the token comes from the Authorization header,
        /// or the access_token query value that SignalR transports use.
        /// </summary>
        public static Account Caller(HttpContext context)
        {
            string token = null;
            var header = context.Request.Headers["Authorization"].ToString();
            if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) token = header.Substring(7).Trim();
            if (string.IsNullOrEmpty(token)) token = context.Request.Query["access_token"].ToString();
            if (string.IsNullOrEmpty(token)) return null;

            var parts = token.Split('.');
            if (parts.Length != 3) return null;
            using (var hmac = new HMACSHA256(SigningKey))
            {
                var expected = Base64Url(hmac.ComputeHash(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1])));
                if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(parts[2])))
                    return null;
            }

            var payload = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(parts[1])));
            if (payload.Value<long>("exp") < DateTimeOffset.UtcNow.ToUnixTimeSeconds()) return null;
            var authId = Guid.Parse(payload.Value<string>("sub"));
            lock (Db.Sync)
                return Db.Accounts.TryGetValue(authId, out var account) ? account : null;
        }

        /// <summary>
        /// Null when the caller is signed in with the given user id; otherwise the answer to send.
        /// </summary>
        public static IResult RequireUser(HttpContext context, Guid userId, out Account account)
        {
            account = Caller(context);
            if (account == null) return Results.Unauthorized();
            if (account.UserId != userId) return Results.StatusCode(StatusCodes.Status403Forbidden);
            return null;
        }

        /// <summary>
        /// Null when the signed-in user (the route's user) owns or shares the dog.
        /// </summary>
        public static IResult RequireDog(HttpContext context, Guid userId, Guid dogId, out Dog dog)
        {
            dog = null;
            var denied = RequireUser(context, userId, out _);
            if (denied != null) return denied;
            lock (Db.Sync)
            {
                if (!Db.Dogs.TryGetValue(dogId, out dog)) return Results.NotFound();
                if (!Db.DogOwners.TryGetValue(dogId, out var owners) || !owners.Contains(userId))
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
            }

            return null;
        }

        /// <summary>
        /// The ClientSecretToken header: an HS256 JWT signed with the ASCII bytes of the shared pp-secret, issuer
        /// "ClientSecretToken", one of the service audiences, within its lifetime (10 minutes of clock skew allowed).
        /// </summary>
        public static bool ClientSecretValid(HttpRequest request)
        {
            var token = request.Headers["ClientSecretToken"].ToString();
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(Settings.ClientSecret)) return false;
            var parameters = new TokenValidationParameters
            {
                ValidateAudience = true,
                ValidAudiences = new[] { "ValvoLioervice", "AlviVel.Life.ExternalApi" },
                ValidateIssuer = true,
                ValidIssuer = "ClientSecretToken",
                ValidateIssuerSigningKey = true,
                IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Settings.ClientSecret)),
                RequireExpirationTime = true,
                ValidateLifetime = true,
                ClockSkew = TimeSpan.FromMinutes(10)
            };
            try
            {
                new JwtSecurityTokenHandler().ValidateToken(token, parameters, out _);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("stand-in: client secret token refused: " + e.GetType().Name);
                return false;
            }
        }

        public static string Base64Url(byte[] bytes) =>
            Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static byte[] FromBase64Url(string text)
        {
            var s = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
        }
    }

    /// <summary>
    /// HEAD answers: Last-Modified always, 304 when If-Modified-Since is not older.
    /// </summary>
    public static class Head
    {
        public static IResult For(HttpContext context, DateTime lastModified)
        {
            context.Response.Headers["Last-Modified"] = lastModified.ToString("R", CultureInfo.InvariantCulture);
            var since = context.Request.Headers["If-Modified-Since"].ToString();
            if (!string.IsNullOrEmpty(since) &&
                DateTime.TryParse(since, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var sinceTime) &&
                lastModified <= sinceTime)
                return Results.StatusCode(StatusCodes.Status304NotModified);
            return Results.Ok();
        }
    }
}
