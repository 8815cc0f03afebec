// Stand-in for the AlviVel handler service: SDK data sync (/Data), upgrade check, push registration, remote messages, subscription plans, memberships, images.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using AlviVel.Common.Basic;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;
using AlviVel.Maybe;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public static class HandlerRoutes
    {
        /// <summary>
        /// The subscription products on sale; SubscriptionPlans verifies purchases of them.
        /// </summary>
        internal static readonly (Guid Id, string ProductId, int Dogs)[] Products =
        {
            (new Guid("2f6c3c1e-6a51-4c8e-9d0b-5b3d1b7a0001"), "alvivel_life_1_dog", 1),
            (new Guid("2f6c3c1e-6a51-4c8e-9d0b-5b3d1b7a0002"), "alvivel_life_2_dogs", 2),
            (new Guid("2f6c3c1e-6a51-4c8e-9d0b-5b3d1b7a0003"), "alvivel_life_3_dogs", 3)
        };

        /// <summary>
        /// Partner logos by image id, with the colour each is drawn in.
        /// </summary>
        public static readonly Dictionary<Guid, (string Name, byte R, byte G, byte B)> PartnerLogos = new Dictionary<Guid, (string, byte, byte, byte)>
        {
            [new Guid("7a1d4c52-0f3e-4b8a-a3c9-11e2d4f50001")] = ("AlviVel Insurance Partner", 0x1E, 0x5A, 0x9C)
        };

        public static void Map(RouteGroupBuilder routes)
        {
            routes.MapPost("/Data", async (HttpContext ctx) =>
            {
                var account = Auth.Caller(ctx);
                if (account == null) return Results.Unauthorized();
                var message = await Json.ReadObject(ctx.Request);
                var packages = message["DataPackages"] as JArray ?? new JArray();
                if (packages.Count == 0) return Json.Error(400, "No data packages");
                lock (Db.Sync)
                {
                    JObject response = null;
                    foreach (var package in packages)
                    {
                        var alias = Alias(package["Qualifier"]);
                        var payload = JToken.Parse(package.Value<string>("Payload") ?? "null");
                        response = Sync.Handle(account, alias, payload) ?? response;
                    }

                    return Json.Ok(new JObject
                    {
                        ["Id"] = Guid.NewGuid(),
                        ["DataPackages"] = new JArray(response ?? Sync.Package("AcknowledgeResponse",
                            new JObject { ["Content"] = new JObject { ["RemoteMessages"] = new JArray() }, ["Success"] = true })),
                        ["TransferTime"] = JToken.FromObject(Settings.UtcNow.ToUtcTime())
                    });
                }
            });

            routes.MapPost("/AppUpgradeCheck", async (HttpContext ctx) =>
            {
                if (!Auth.ClientSecretValid(ctx.Request)) return Results.Unauthorized();
                var info = await Json.ReadObject(ctx.Request);
                return Json.Ok(new { ForceUpgradeRequired = UpgradeRequired(info.Value<string>("AppVersion"), info.Value<int?>("AppBuildNumber") ?? 0) });
            });

            routes.MapPut("/Register/{installationId:guid}", async (HttpContext ctx, Guid installationId) =>
            {
                if (!Auth.ClientSecretValid(ctx.Request)) return Results.Unauthorized();
                var registration = await Json.ReadObject(ctx.Request);
                if (string.IsNullOrEmpty(registration.Value<string>("Token"))) return Json.Error(400, "A push token is required");
                lock (Db.Sync) Db.PushRegistrations[installationId] = registration;
                return Results.Ok();
            });
            routes.MapDelete("/Deregister/{installationId:guid}", (HttpContext ctx, Guid installationId) =>
            {
                if (!Auth.ClientSecretValid(ctx.Request)) return Results.Unauthorized();
                lock (Db.Sync) return Db.PushRegistrations.Remove(installationId) ? Results.Ok() : Results.NotFound();
            });

            routes.MapGet("/RemoteMessage/User/{u:guid}/GetChangesSince/{lastId:guid}", (HttpContext ctx, Guid u, Guid lastId) =>
            {
                if (!Auth.ClientSecretValid(ctx.Request)) return Results.Unauthorized();
                lock (Db.Sync)
                {
                    var messages = Db.RemoteMessages.TryGetValue(u, out var list) ? list : new List<RemoteMessageEntry>();
                    var after = messages.FindIndex(m => m.Id == lastId);
                    return Json.Ok(messages.Skip(after + 1).Select(m => new JObject
                    {
                        ["Id"] = m.Id,
                        ["Data"] = new JObject { ["TypeName"] = m.TypeName, ["Value"] = m.Value }
                    }).ToList());
                }
            });
            routes.MapGet("/RemoteMessage/User/{u:guid}/GetLast", (HttpContext ctx, Guid u) =>
            {
                if (!Auth.ClientSecretValid(ctx.Request)) return Results.Unauthorized();
                lock (Db.Sync)
                    return Db.RemoteMessages.TryGetValue(u, out var list) && list.Count > 0 ? Json.Ok(list.Last().Id) : Results.NotFound();
            });
            // The back office's send (AlviVel.Common RemoteMessageGroup: one payload, a message id per user):
            // {"UserIds":[...],"Data":{"TypeName":"LostContact","Value":{"DogId":"..."}}}; answers {userId: messageId}.
            // The back office's own credentials are not modelled.
            routes.MapPost("/RemoteMessage", async (HttpContext ctx) =>
            {
                var group = await Json.ReadObject(ctx.Request);
                var userIds = (group["UserIds"] as JArray)?.Select(id => Guid.TryParse((string)id, out var parsed) ? parsed : Guid.Empty).ToList();
                var typeName = group["Data"]?.Value<string>("TypeName");
                if (userIds == null || userIds.Count == 0 || string.IsNullOrEmpty(typeName) || group["Data"]["Value"] is not JObject value)
                    return Json.Error(400, "UserIds and Data {TypeName, Value} are required");
                lock (Db.Sync)
                {
                    if (userIds.Any(u => !Db.Users.ContainsKey(u))) return Json.Error(404, "Unknown user");
                    foreach (var u in userIds) AddRemoteMessage(u, typeName, value);
                    return Json.Ok(userIds.Distinct().ToDictionary(u => u.ToString("D"), u => Db.RemoteMessages[u].Last().Id));
                }
            });

            routes.MapGet("/SubscriptionPlan/Products", (HttpContext ctx) =>
                Auth.Caller(ctx) == null
                    ? Results.Unauthorized()
                    : Json.Ok(Products.Select(p => new { p.Id, p.ProductId, NumberOfDogs = p.Dogs }).ToList()));
            routes.MapGet("/SubscriptionPlan/Transaction/{transactionId}", (HttpContext ctx, string transactionId) =>
            {
                if (Auth.Caller(ctx) == null) return Results.Unauthorized();
                lock (Db.Sync) return SubscriptionPlans.ByTransaction(transactionId);
            });
            routes.MapPost("/SubscriptionPlan/{planId:guid}/Dog/{d:guid}", (HttpContext ctx, Guid planId, Guid d) =>
            {
                var caller = Auth.Caller(ctx);
                if (caller?.UserId == null) return Results.Unauthorized();
                lock (Db.Sync) return SubscriptionPlans.AddDog(caller, planId, d);
            });
            routes.MapDelete("/SubscriptionPlan/Dog/{d:guid}", (HttpContext ctx, Guid d) =>
            {
                var caller = Auth.Caller(ctx);
                if (caller?.UserId == null) return Results.Unauthorized();
                lock (Db.Sync) return SubscriptionPlans.RemoveDog(caller, d);
            });
            routes.MapPut("/SubscriptionPlan/{planId:guid}/Dog/{add:guid}/{remove:guid}", (HttpContext ctx, Guid planId, Guid add, Guid remove) =>
            {
                var caller = Auth.Caller(ctx);
                if (caller?.UserId == null) return Results.Unauthorized();
                lock (Db.Sync) return SubscriptionPlans.ReplaceDog(caller, planId, add, remove);
            });
            routes.MapPost("/SubscriptionPlan/MakePurchase", async (HttpContext ctx) =>
            {
                var caller = Auth.Caller(ctx);
                if (caller?.UserId == null) return Results.Unauthorized();
                var verification = await Json.ReadObject(ctx.Request);
                lock (Db.Sync) return SubscriptionPlans.MakePurchase(caller, verification);
            });
            foreach (var route in new[] { "/SubscriptionPlan/RestoreActivePurchase", "/SubscriptionPlan/CheckAppPurchaseValidity" })
                routes.MapPost(route, async (HttpContext ctx) =>
                {
                    if (Auth.Caller(ctx) == null) return Results.Unauthorized();
                    var verification = await Json.ReadObject(ctx.Request);
                    lock (Db.Sync) return SubscriptionPlans.Check(verification);
                });

            routes.MapGet("/Membership/User/{u:guid}", (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                    return Json.Ok(Db.DogsOf(u).Where(d => Db.HasMembership(d.Id)).Select(d => DogMembership(Db.Memberships[d.Id])).ToList());
            });
            routes.MapGet("/Membership/Dog/{d:guid}", (HttpContext ctx, Guid d) =>
            {
                var account = Auth.Caller(ctx);
                if (account?.UserId == null) return Results.Unauthorized();
                lock (Db.Sync)
                {
                    if (!Db.DogOwners.TryGetValue(d, out var owners) || !owners.Contains(account.UserId.Value)) return Results.NotFound();
                    return Db.HasMembership(d) ? Json.Ok(DogMembership(Db.Memberships[d])) : Results.NotFound();
                }
            });

            routes.MapGet("/Category/{category}/Image/{id:guid}", (string category, Guid id, string size) =>
            {
                if (!string.Equals(category, "PartnerLogo", StringComparison.OrdinalIgnoreCase) || !PartnerLogos.TryGetValue(id, out var logo))
                    return Results.NotFound();
                var pixels = size switch { "Ldpi" => 36, "Mdpi" => 48, "Hdpi" => 72, "Xhdpi" => 96, "Xxhdpi" => 144, "Xxxhdpi" => 192, _ => 48 };
                return Results.Bytes(Png.Solid(pixels * 2, pixels, logo.R, logo.G, logo.B), "image/png");
            });
        }

        public static JObject DogMembership(MembershipEntry membership)
        {
            var benefactor = Db.Users.TryGetValue(membership.UserId, out var user) ? user.Email : "";
            return new JObject
            {
                ["DogId"] = membership.DogId,
                ["Membership"] = new JObject
                {
                    ["Id"] = membership.Id,
                    ["StartedOn"] = JToken.FromObject(membership.StartedAt.Date.ToDate()),
                    ["ReferralCode"] = "",
                    ["Origin"] = new JObject { ["BenefactorEmail"] = benefactor, ["BenefactorId"] = membership.UserId, ["Type"] = membership.Origin, ["TransactionId"] = membership.TransactionId }
                }
            };
        }

        /// <summary>
        /// The membership as the SDK's sync reads it (WebMembershipBasic, under its alias "MembershipBasic"): paid for from its start
        /// by what the member bought (an "App" membership's store transaction, else the membership itself), terminated once ended.
        /// </summary>
        public static WebMembershipBasic WebMembership(MembershipEntry membership)
        {
            var ended = membership.EndsAt != null && membership.EndsAt <= Settings.UtcNow;
            return new WebMembershipBasic
            {
                Id = membership.Id,
                Created = new TraceableTimestamp(ApplicationComponent.Service, membership.StartedAt.ToUtcTime()),
                Modified = new TraceableTimestamp(ApplicationComponent.Service, (membership.EndsAt ?? membership.StartedAt).ToUtcTime()),
                DogId = membership.DogId,
                BenefactorId = membership.UserId,
                BenefactorEmail = Db.Users.TryGetValue(membership.UserId, out var user) ? user.Email : "",
                ReferralCode = new ReferralCode(new Id<AlviVel.Common.Domain.User>(membership.UserId), new Id<AlviVel.Common.Domain.Dog>(membership.DogId)),
                DisabledMode = new WrappedEnum<MembershipDisabledMode>(ended ? MembershipDisabledMode.Terminated : MembershipDisabledMode.Normal),
                Transaction = new ShopTransaction(membership.StartedAt.Date.ToDate(), Maybe<Coupon>.Nothing,
                    new ShopOrderDefinition(new NonEmptyString(membership.TransactionId ?? membership.Id.ToString()), new NonEmptyString(membership.Origin), ProductCategory.Renewal)),
                NextPaymentDue = Maybe<Date>.Nothing
            };
        }

        /// <summary>
        /// True when the app is older than the server's minimum version or build number setting.
        /// </summary>
        public static bool UpgradeRequired(string appVersion, int appBuildNumber)
        {
            if (Settings.MinimumAppBuildNumber > 0 && appBuildNumber < Settings.MinimumAppBuildNumber) return true;
            if (string.IsNullOrEmpty(Settings.MinimumAppVersion)) return false;
            if (!Version.TryParse(Settings.MinimumAppVersion.Split('-', '+')[0], out var minimum)) return false;
            if (!Version.TryParse((appVersion ?? "").Split('-', '+')[0], out var version)) return true;
            return Normalise(version) < Normalise(minimum);
        }

        private static Version Normalise(Version v) => new Version(v.Major, Math.Max(0, v.Minor), Math.Max(0, v.Build), Math.Max(0, v.Revision));

        public static void AddRemoteMessage(Guid userId, string typeName, JObject value)
        {
            if (!Db.RemoteMessages.TryGetValue(userId, out var list)) Db.RemoteMessages[userId] = list = new List<RemoteMessageEntry>();
            list.Add(new RemoteMessageEntry { Id = Guid.NewGuid(), TypeName = typeName, Value = value, CreatedAt = Settings.UtcNow });
        }

        private static string Alias(JToken qualifier) =>
            qualifier == null ? null : qualifier.Type == JTokenType.String ? qualifier.Value<string>() : qualifier.Value<string>("FullAlias");

        /// <summary>
        /// The SDK's occurrence sync: records are stored as sent; range requests answer from the latest record per
        /// occurrence time; single item requests answer from created objects and the memberships held.
        /// </summary>
        public static class Sync
        {
            private static readonly CustomNewtonsoftSerialisation Serialisation = new CustomNewtonsoftSerialisation(new NewtonsoftJsonSerialiserShim());

            public static JObject Handle(Account account, string alias, JToken payload)
            {
                if (alias == null || payload is not JObject record) return null;
                if (alias.StartsWith("OccurrenceRecord<") || alias.StartsWith("OccurrenceDeletionRecord<"))
                {
                    var data = record["Data"];
                    var time = Time(data?["Time"]);
                    if (time == null) return null;
                    Db.Occurrences.Add(new OccurrenceEntry
                    {
                        UserId = account.UserId ?? Guid.Empty,
                        ParentId = GuidOf(record["ParentId"]),
                        ParentAlias = Alias(record["ParentQualifier"]),
                        PropertyName = Name(record["PropertyName"]),
                        DataAlias = Alias(record["DataQualifier"]),
                        Time = time.Value,
                        ActionTime = Time(record["ActionTime"]) ?? Settings.UtcNow,
                        Occurrence = data,
                        Deleted = alias.StartsWith("OccurrenceDeletionRecord<")
                    });
                    return null;
                }

                if (alias.StartsWith("CreationRecord<"))
                {
                    var data = record["Data"];
                    if (data is JObject obj && Guid.TryParse(obj.Value<string>("Id"), out var id))
                        Db.BasicObjects[id] = (Alias(record["DataQualifier"]) ?? alias.Substring("CreationRecord<".Length).TrimEnd('>'), data);
                    return null;
                }

                if (alias == "OccurrenceRangeRequest" || alias == "OccurrenceRequest")
                {
                    var dataAlias = Alias(record["DataTypeQualifier"]) ?? "Weight";
                    var range = record["TimeRange"];
                    var occurrences = Latest(GuidOf(record["ParentId"]), Name(record["PropertyName"]),
                        Time(range?["Minimum"]) ?? DateTime.MinValue, Time(range?["Maximum"]) ?? DateTime.MaxValue, dataAlias);
                    return Package($"OccurrenceResponse<{dataAlias}>", new JObject { ["Occurrences"] = new JArray(occurrences.Select(o => o.Occurrence)), ["Success"] = true });
                }

                if (alias == "SingleItemRequest")
                {
                    var dataAlias = Alias(record["DataTypeQualifier"]);
                    var id = GuidOf(record["Id"]);
                    var membership = Db.Memberships.Values.FirstOrDefault(m => m.Id == id);
                    var found = Db.BasicObjects.TryGetValue(id, out var item) ? new JArray(item.Data)
                        : membership != null ? new JArray(Serialisation.SerialiseToToken(WebMembership(membership))) : new JArray();
                    return Package($"ServerToClientDataResponse<{dataAlias}>", new JObject { ["Data"] = found, ["Success"] = found.Count > 0 });
                }

                return null;
            }

            /// <summary>
            /// Occurrences of a parent's property (of the data type asked for) within a time range (inclusive), the latest record per occurrence
            /// time, without deleted ones.
            /// </summary>
            public static List<OccurrenceEntry> Latest(Guid parentId, string propertyName, DateTime from, DateTime to, string dataAlias = null) =>
                Db.Occurrences
                    .Where(o => o.ParentId == parentId && (propertyName == null || o.PropertyName == propertyName) && (dataAlias == null || o.DataAlias == dataAlias) && o.Time >= from && o.Time <= to)
                    .GroupBy(o => o.Time)
                    .Select(group => group.OrderBy(o => o.ActionTime).Last())
                    .Where(o => !o.Deleted)
                    .OrderBy(o => o.Time)
                    .ToList();

            /// <summary>
            /// The latest value recorded for a dog with the given data alias (e.g. "Weight", "IdealWeight").
            /// </summary>
            public static JToken LatestValue(Guid parentId, string dataAlias) =>
                Db.Occurrences.Where(o => o.ParentId == parentId && o.DataAlias == dataAlias)
                    .GroupBy(o => o.Time).Select(group => group.OrderBy(o => o.ActionTime).Last())
                    .Where(o => !o.Deleted).OrderBy(o => o.Time).LastOrDefault()?.Occurrence?["Value"];

            public static JObject Package(string alias, JObject payload) => new JObject
            {
                ["Payload"] = payload.ToString(Formatting.None),
                ["Qualifier"] = new JObject { ["FullAlias"] = alias },
                ["Number"] = 0
            };

            private static Guid GuidOf(JToken token) => Guid.TryParse(token?.ToString(), out var id) ? id : Guid.Empty;

            private static string Name(JToken token) =>
                token == null ? null : token.Type == JTokenType.String ? token.Value<string>() : token.Value<string>("Value");

            private static DateTime? Time(JToken token)
            {
                if (token == null || token.Type == JTokenType.Null) return null;
                if (token.Type == JTokenType.Date) return token.Value<DateTime>().ToUniversalTime();
                return UtcTime.TryParse(token.ToString(), out var time) && time.IsValid ? time.ToDateTime() : (DateTime?) null;
            }
        }
    }

    /// <summary>
    /// A one-colour PNG, for the logos this service holds.
    /// </summary>
    public static class Png
    {
        public static byte[] Solid(int width, int height, byte r, byte g, byte b)
        {
            var raw = new MemoryStream();
            for (var y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                for (var x = 0; x < width; x++)
                {
                    raw.WriteByte(r);
                    raw.WriteByte(g);
                    raw.WriteByte(b);
                }
            }

            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", compressed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, data.Length);
            png.Write(length);
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(typed);
            var crc = new byte[4];
            WriteBigEndian(crc, 0, (int) Crc32(typed));
            png.Write(crc);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte) (value >> 24);
            buffer[offset + 1] = (byte) (value >> 16);
            buffer[offset + 2] = (byte) (value >> 8);
            buffer[offset + 3] = (byte) value;
        }

        private static uint Crc32(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }

            return ~crc;
        }
    }
}
