// Stand-in for the AlviVel legacy API: breeds, settings, users, dogs, shares, photos, Bluetooth monitors, events, addresses, device settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public static class LegacyRoutes
    {
        private const string ApiVersion = "2.0.0";

        public static void Map(RouteGroupBuilder routes)
        {
            routes.MapGet("/status", () => Results.Ok());

            // Breeds
            routes.MapGet("/DogBreeds", () => { lock (Db.Sync) return Json.Ok(Db.Breeds); });
            routes.MapMethods("/DogBreeds", new[] { "HEAD" }, (HttpContext ctx) => { lock (Db.Sync) return Head.For(ctx, Db.ModifiedAt("breeds")); });
            routes.MapGet("/DogBreeds/{id:guid}", (Guid id) =>
            {
                lock (Db.Sync)
                {
                    var breed = Db.Breeds.FirstOrDefault(b => b.Id == id);
                    return breed == null ? Results.NotFound() : Json.Ok(breed);
                }
            });
            routes.MapMethods("/DogBreeds/{id:guid}", new[] { "HEAD" }, (HttpContext ctx, Guid id) => { lock (Db.Sync) return Head.For(ctx, Db.ModifiedAt("breeds")); });

            // Settings: works without a signed-in user; UserId only once the account has a user.
            routes.MapGet("/Settings", (HttpContext ctx) =>
            {
                var account = Auth.Caller(ctx);
                lock (Db.Sync)
                {
                    var settings = new Dictionary<string, string>
                    {
                        ["ApiVersion"] = ApiVersion,
                        ["TotalUsers"] = Db.Users.Count.ToString()
                    };
                    if (account?.UserId != null)
                    {
                        settings["UserId"] = account.UserId.Value.ToString("D");
                        settings["UserDogTotal"] = Db.DogsOf(account.UserId.Value).Count().ToString();
                    }

                    return Json.Ok(settings);
                }
            });
            routes.MapMethods("/Settings", new[] { "HEAD" }, (HttpContext ctx) => { lock (Db.Sync) return Head.For(ctx, Db.ModifiedAt("settings")); });

            // Users
            routes.MapPost("/Users", async (HttpContext ctx) =>
            {
                var account = Auth.Caller(ctx);
                if (account == null) return Results.Unauthorized();
                var user = await Json.Read<User>(ctx.Request);
                if (user == null) return Json.Error(400, "A user is required");
                lock (Db.Sync)
                {
                    if (account.UserId != null) return Json.Error(409, "This account already has a user");
                    user.Id = user.Id == Guid.Empty || Db.Users.ContainsKey(user.Id) ? Guid.NewGuid() : user.Id;
                    if (string.IsNullOrWhiteSpace(user.Email)) user.Email = account.Email;
                    var now = Db.Touch("user:" + user.Id);
                    user.CreatedAt = now.ToUtcTime();
                    user.LastModified = now.ToUtcTime();
                    Db.Users[user.Id] = user;
                    account.UserId = user.Id;
                    KeepUserAddress(user);
                    Db.Touch("settings");
                    return Json.Ok(user);
                }
            });
            routes.MapGet("/Users/{id:guid}", (HttpContext ctx, Guid id) =>
            {
                var denied = Auth.RequireUser(ctx, id, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Db.Users.TryGetValue(id, out var user) ? Json.Ok(user) : Results.NotFound();
            });
            routes.MapMethods("/Users/{id:guid}", new[] { "HEAD" }, (HttpContext ctx, Guid id) =>
            {
                var denied = Auth.RequireUser(ctx, id, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Db.Users.ContainsKey(id) ? Head.For(ctx, Db.ModifiedAt("user:" + id)) : Results.NotFound();
            });
            routes.MapPut("/Users/{id:guid}", async (HttpContext ctx, Guid id) =>
            {
                var denied = Auth.RequireUser(ctx, id, out _);
                if (denied != null) return denied;
                var user = await Json.Read<User>(ctx.Request);
                if (user == null) return Json.Error(400, "A user is required");
                lock (Db.Sync)
                {
                    if (!Db.Users.TryGetValue(id, out var stored)) return Results.NotFound();
                    user.Id = id;
                    user.CreatedAt = stored.CreatedAt;
                    user.LastModified = Db.Touch("user:" + id).ToUtcTime();
                    if (string.IsNullOrWhiteSpace(user.Email)) user.Email = stored.Email;
                    KeepUserAddress(user);
                    Db.Users[id] = user;
                    return Json.Ok(user);
                }
            });

            // Dogs
            routes.MapGet("/Users/{u:guid}/Dogs", (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Json.Ok(Db.DogsOf(u).Select(WithServerFields).ToList());
            });
            routes.MapMethods("/Users/{u:guid}/Dogs", new[] { "HEAD" }, (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Head.For(ctx, Db.ModifiedAt("dogs:" + u));
            });
            routes.MapPost("/Users/{u:guid}/Dogs", async (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                var dog = await Json.Read<Dog>(ctx.Request);
                if (dog == null || string.IsNullOrWhiteSpace(dog.Name)) return Json.Error(400, "A dog needs a name");
                lock (Db.Sync)
                {
                    // A dog the owner already has is saved again, not created twice.
                    var existing = Db.Dogs.TryGetValue(dog.Id, out var known) && Db.DogOwners.TryGetValue(dog.Id, out var owners) && owners.Contains(u) ? known : null;
                    dog.Id = existing != null ? dog.Id : dog.Id == Guid.Empty || Db.Dogs.ContainsKey(dog.Id) ? Guid.NewGuid() : dog.Id;
                    dog.Breed = ResolveBreed(dog.Breed);
                    var now = Db.Touch("dog:" + dog.Id);
                    dog.CreatedAt = existing?.CreatedAt ?? now.ToUtcTime();
                    dog.LastModified = now.ToUtcTime();
                    dog.Monitor = existing?.Monitor;
                    dog.ProfilePhotoId = existing?.ProfilePhotoId;
                    dog.MembershipId = existing?.MembershipId;
                    Db.Dogs[dog.Id] = dog;
                    if (existing == null) Db.DogOwners[dog.Id] = new List<Guid> { u };
                    Db.TouchDog(dog.Id);
                    return Json.Ok(dog);
                }
            });
            routes.MapGet("/Users/{u:guid}/Dogs/{d:guid}", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                return denied ?? Json.Ok(WithServerFields(dog));
            });
            routes.MapMethods("/Users/{u:guid}/Dogs/{d:guid}", new[] { "HEAD" }, (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Head.For(ctx, Db.ModifiedAt("dog:" + d));
            });
            routes.MapPut("/Users/{u:guid}/Dogs/{d:guid}", async (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var stored);
                if (denied != null) return denied;
                var dog = await Json.Read<Dog>(ctx.Request);
                if (dog == null || string.IsNullOrWhiteSpace(dog.Name)) return Json.Error(400, "A dog needs a name");
                lock (Db.Sync)
                {
                    dog.Id = d;
                    dog.CreatedAt = stored.CreatedAt;
                    dog.Breed = ResolveBreed(dog.Breed);
                    // Monitor, photo and membership change only through their own routes.
                    dog.Monitor = stored.Monitor;
                    dog.ProfilePhotoId = stored.ProfilePhotoId;
                    dog.MembershipId = stored.MembershipId;
                    dog.LastModified = Db.Touch("dog:" + d).ToUtcTime();
                    Db.Dogs[d] = dog;
                    Db.TouchDog(d);
                    return Json.Ok(WithServerFields(dog));
                }
            });
            routes.MapDelete("/Users/{u:guid}/Dogs/{d:guid}", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    Db.TouchDog(d);
                    var owners = Db.DogOwners[d];
                    owners.Remove(u);
                    // The dog stays for the other owners it is shared with.
                    if (owners.Count == 0)
                    {
                        Db.Dogs.Remove(d);
                        Db.DogOwners.Remove(d);
                    }

                    return Json.Ok(dog);
                }
            });

            // Shared ownership
            routes.MapGet("/Users/{u:guid}/Dogs/{d:guid}/Shares", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                    return Json.Ok(Db.DogOwners[d].Where(o => o != u).Select(o => Db.Users.TryGetValue(o, out var user) ? user.Email : null)
                        .Where(e => e != null).ToList());
            });
            routes.MapPost("/Users/{u:guid}/Dogs/{d:guid}/Shares", async (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                var email = (await Json.ReadObject(ctx.Request)).Value<string>("Email")?.Trim();
                if (string.IsNullOrEmpty(email)) return Json.Error(400, "An e-mail address is required");
                lock (Db.Sync)
                {
                    var invitee = Db.Accounts.Values.FirstOrDefault(a => a.UserId != null && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
                    if (invitee == null) return Json.Error(404, "No AlviVel user has that e-mail address");
                    var owners = Db.DogOwners[d];
                    if (owners.Contains(invitee.UserId.Value)) return Json.Error(409, "The dog is already shared with that user");
                    owners.Add(invitee.UserId.Value);
                    Db.TouchDog(d);
                    Db.SendMail(invitee.Email, "A dog was shared with you", $"{dog.Name} is now shared with you");
                    return Json.Ok(WithServerFields(dog));
                }
            });

            // Bluetooth monitors
            routes.MapPost("/Monitors", async (HttpContext ctx) =>
            {
                var account = Auth.Caller(ctx);
                if (account?.UserId == null) return Results.Unauthorized();
                var monitor = await Json.Read<Monitor>(ctx.Request);
                if (monitor == null || string.IsNullOrWhiteSpace(monitor.IeeeAddress)) return Json.Error(400, "A monitor needs its IEEE address");
                lock (Db.Sync)
                {
                    if (monitor.Id == Guid.Empty) monitor.Id = Guid.NewGuid();
                    if (Db.Monitors.TryGetValue(monitor.Id, out var existing) && Db.MonitorOwners[monitor.Id] != account.UserId)
                        return Json.Error(409, "The monitor belongs to another user");
                    if (string.IsNullOrEmpty(monitor.ConnectionKey)) monitor.ConnectionKey = existing?.ConnectionKey;
                    monitor.IotHubSymmetricKey = existing?.IotHubSymmetricKey ?? Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                    if (monitor.Epoch == null || monitor.Epoch.IsUndefined) monitor.Epoch = existing?.Epoch ?? Settings.UtcNow.ToUtcTime();
                    var now = Db.Touch("monitor:" + monitor.Id);
                    monitor.CreatedAt = existing?.CreatedAt ?? now.ToUtcTime();
                    monitor.LastModified = now.ToUtcTime();
                    Db.Monitors[monitor.Id] = monitor;
                    Db.MonitorOwners[monitor.Id] = account.UserId.Value;
                    Db.Touch("monitors:" + account.UserId.Value);
                    return Json.Ok(monitor);
                }
            });
            routes.MapPut("/Monitors", async (HttpContext ctx) =>
            {
                var account = Auth.Caller(ctx);
                if (account?.UserId == null) return Results.Unauthorized();
                var monitor = await Json.Read<Monitor>(ctx.Request);
                if (monitor == null || monitor.Id == Guid.Empty) return Json.Error(400, "A monitor id is required");
                lock (Db.Sync)
                {
                    if (!Db.Monitors.TryGetValue(monitor.Id, out var stored)) return Results.NotFound();
                    if (Db.MonitorOwners[monitor.Id] != account.UserId) return Results.StatusCode(StatusCodes.Status403Forbidden);
                    if (!string.IsNullOrEmpty(monitor.FirmwareVersion)) stored.FirmwareVersion = monitor.FirmwareVersion;
                    if (!string.IsNullOrEmpty(monitor.HardwareVersion)) stored.HardwareVersion = monitor.HardwareVersion;
                    if (!string.IsNullOrEmpty(monitor.ConnectionKey)) stored.ConnectionKey = monitor.ConnectionKey;
                    if (monitor.BatteryVoltage != null) stored.BatteryVoltage = monitor.BatteryVoltage;
                    if (monitor.Epoch != null && monitor.Epoch.IsValid) stored.Epoch = monitor.Epoch;
                    stored.Model = monitor.Model;
                    stored.MonitorType = monitor.MonitorType;
                    stored.LastModified = Db.Touch("monitor:" + monitor.Id).ToUtcTime();
                    Db.Touch("monitors:" + account.UserId.Value);
                    foreach (var dog in Db.Dogs.Values.Where(dog => dog.Monitor?.Id == stored.Id)) Db.TouchDog(dog.Id);
                    return Json.Ok(stored);
                }
            });
            routes.MapGet("/Users/{u:guid}/Monitors", (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Json.Ok(MonitorsOf(u));
            });
            routes.MapMethods("/Users/{u:guid}/Monitors", new[] { "HEAD" }, (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return Head.For(ctx, Db.ModifiedAt("monitors:" + u));
            });
            routes.MapGet("/Users/{u:guid}/Monitors/{m:guid}", (HttpContext ctx, Guid u, Guid m) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var monitor = MonitorsOf(u).FirstOrDefault(x => x.Id == m);
                    return monitor == null ? Results.NotFound() : Json.Ok(monitor);
                }
            });
            routes.MapMethods("/Users/{u:guid}/Monitors/{m:guid}", new[] { "HEAD" }, (HttpContext ctx, Guid u, Guid m) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync) return MonitorsOf(u).Any(x => x.Id == m) ? Head.For(ctx, Db.ModifiedAt("monitor:" + m)) : Results.NotFound();
            });
            routes.MapPost("/Users/{u:guid}/Dogs/{d:guid}/Monitors/{m:guid}", (HttpContext ctx, Guid u, Guid d, Guid m) => SetMonitor(ctx, u, d, m, false));
            routes.MapPut("/Users/{u:guid}/Dogs/{d:guid}/Monitors/{m:guid}", (HttpContext ctx, Guid u, Guid d, Guid m) => SetMonitor(ctx, u, d, m, true));
            routes.MapDelete("/Users/{u:guid}/Dogs/{d:guid}/Monitors/{m:guid}", (HttpContext ctx, Guid u, Guid d, Guid m) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    if (dog.Monitor?.Id != m) return Json.Error(404, "That monitor is not attached to the dog");
                    dog.Monitor = null;
                    dog.LastModified = Db.Touch("dog:" + d).ToUtcTime();
                    Db.TouchDog(d);
                    Db.Touch("monitors:" + u);
                    return Json.Ok(WithServerFields(dog));
                }
            });

            // Photos: multipart part "image" (Refit) or a raw image body (SDK).
            routes.MapPost("/Users/{u:guid}/Dogs/{d:guid}/Photos", async (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                byte[] bytes;
                string contentType = null;
                if (ctx.Request.HasFormContentType)
                {
                    var form = await ctx.Request.ReadFormAsync();
                    var file = form.Files["image"] ?? form.Files.FirstOrDefault();
                    if (file == null) return Json.Error(400, "The image part is missing");
                    using (var ms = new MemoryStream())
                    {
                        await file.CopyToAsync(ms);
                        bytes = ms.ToArray();
                    }

                    contentType = file.ContentType;
                }
                else
                {
                    using (var ms = new MemoryStream())
                    {
                        await ctx.Request.Body.CopyToAsync(ms);
                        bytes = ms.ToArray();
                    }

                    contentType = ctx.Request.ContentType;
                }

                if (bytes.Length == 0) return Json.Error(400, "The image is empty");
                contentType = SniffImageType(bytes) ?? contentType ?? "application/octet-stream";
                lock (Db.Sync)
                {
                    var photoId = Guid.NewGuid();
                    Db.Photos[photoId] = new Photo { Bytes = bytes, ContentType = contentType };
                    dog.ProfilePhotoId = photoId;
                    dog.LastModified = Db.Touch("dog:" + d).ToUtcTime();
                    Db.TouchDog(d);
                    return Json.Ok(WithServerFields(dog));
                }
            });
            // Anonymous, so the photo URLs the pack service hands out can be shown as plain image URLs.
            routes.MapGet("/Users/{u:guid}/Dogs/{d:guid}/Photos/{p:guid}", (Guid u, Guid d, Guid p) =>
            {
                lock (Db.Sync)
                {
                    if (!Db.Photos.TryGetValue(p, out var photo) || !Db.DogOwners.TryGetValue(d, out var owners) || !owners.Contains(u))
                        return Results.NotFound();
                    return Results.Bytes(photo.Bytes, photo.ContentType);
                }
            });

            // Trace events
            routes.MapPost("/Users/{u:guid}/Events", async (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                var userEvent = await Json.Read<UserTraceEvent>(ctx.Request);
                if (userEvent == null) return Json.Error(400, "An event is required");
                lock (Db.Sync)
                {
                    if (userEvent.Id == Guid.Empty) userEvent.Id = Guid.NewGuid();
                    if (userEvent.Timestamp == null || userEvent.Timestamp.IsUndefined) userEvent.Timestamp = Settings.UtcNow.ToUtcTime();
                    Db.Events.Add(userEvent);
                    return Json.Ok(userEvent);
                }
            });

            // Addresses
            routes.MapGet("/addresses/GetCountries", () => Json.Ok(new Countries { CountriesList = Seed.Countries.ToList() }));
            routes.MapGet("/Country/{code}", (string code) =>
            {
                var country = Seed.Countries.FirstOrDefault(c => string.Equals(c.Alpha2Code, code, StringComparison.OrdinalIgnoreCase));
                return country == null ? Results.NotFound() : Json.Ok(country);
            });
            routes.MapGet("/Addresses/ValidatePostalCode/{postalCode}", (string postalCode) => Json.Ok(ValidPostalCode(postalCode)));
            routes.MapGet("/addresses/GetAddresses/{postalCode}", (HttpContext ctx, string postalCode) =>
            {
                if (Auth.Caller(ctx) == null) return Results.Unauthorized();
                lock (Db.Sync)
                {
                    // Addresses known for the postal code are those users have saved with it.
                    var known = Db.Addresses.Values.Where(a => NormalisePostalCode(a.PostalCode) == NormalisePostalCode(postalCode))
                        .GroupBy(a => (a.AddressLineOne, a.AddressLineTwo, a.TownOrCity)).Select(group => Copy(group.First())).ToList();
                    return Json.Ok(new Addresses { AddressesList = known });
                }
            });
            routes.MapGet("/users/{u:guid}/addresses/Address/{id:guid}", (HttpContext ctx, Guid u, Guid id) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                    return Db.Addresses.TryGetValue(id, out var address) && Db.AddressOwners[id] == u ? Json.Ok(address) : Results.NotFound();
            });
            routes.MapPost("/users/{u:guid}/addresses", async (HttpContext ctx, Guid u) => await SaveAddress(ctx, u, true));
            routes.MapPut("/users/{u:guid}/addresses", async (HttpContext ctx, Guid u) => await SaveAddress(ctx, u, false));

            // Device settings and account closure
            routes.MapPut("/users/{u:guid}/DeviceSettings", async (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                var settings = await Json.ReadObject(ctx.Request);
                lock (Db.Sync)
                {
                    Db.DeviceSettings.TryGetValue(u, out var previous);
                    var now = Json.Serialise(Settings.UtcNow.ToUtcTime()).Trim('"');
                    settings["Id"] = previous?["Id"] ?? Guid.NewGuid().ToString("D");
                    settings["CreatedAt"] = previous?["CreatedAt"] ?? now;
                    settings["LastModified"] = now;
                    Db.DeviceSettings[u] = settings;
                    return Json.Ok(settings);
                }
            });
            routes.MapPost("/users/{u:guid}/SendAccountClosureEmail", (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out var account);
                if (denied != null) return denied;
                lock (Db.Sync) Db.SendMail(account.Email, "Closing your AlviVel account", $"Account closure requested for user {u:D}");
                return Json.Ok(true);
            });
        }

        private static IResult SetMonitor(HttpContext ctx, Guid u, Guid d, Guid m, bool replace)
        {
            var denied = Auth.RequireDog(ctx, u, d, out var dog);
            if (denied != null) return denied;
            lock (Db.Sync)
            {
                if (!Db.Monitors.TryGetValue(m, out var monitor)) return Json.Error(404, "Unknown monitor");
                if (Db.MonitorOwners[m] != u) return Json.Error(409, "The monitor belongs to another user");
                if (!replace && dog.Monitor != null && dog.Monitor.Id != m) return Json.Error(409, "The dog already has a monitor");
                // A monitor is on one dog at a time.
                foreach (var other in Db.Dogs.Values.Where(x => x.Id != d && x.Monitor?.Id == m).ToList())
                {
                    other.Monitor = null;
                    other.LastModified = Db.Touch("dog:" + other.Id).ToUtcTime();
                    Db.TouchDog(other.Id);
                }

                dog.Monitor = monitor;
                dog.LastModified = Db.Touch("dog:" + d).ToUtcTime();
                Db.TouchDog(d);
                Db.Touch("monitors:" + u);
                return Json.Ok(WithServerFields(dog));
            }
        }

        private static List<Monitor> MonitorsOf(Guid userId) =>
            Db.Monitors.Values.Where(m => Db.MonitorOwners[m.Id] == userId)
                .Concat(Db.DogsOf(userId).Where(d => d.Monitor != null).Select(d => d.Monitor))
                .GroupBy(m => m.Id).Select(x => x.First()).ToList();

        /// <summary>
        /// The dog with the fields only the server keeps up to date.
        /// </summary>
        public static Dog WithServerFields(Dog dog)
        {
            lock (Db.Sync)
            {
                dog.MembershipId = Db.HasMembership(dog.Id) ? Db.Memberships[dog.Id].Id : (Guid?) null;
                return dog;
            }
        }

        private static DogBreed ResolveBreed(DogBreed sent)
        {
            if (sent == null) return DogBreed.MixedBreedMedium;
            return Db.Breeds.FirstOrDefault(b => b.Id == sent.Id)
                   ?? Db.Breeds.FirstOrDefault(b => string.Equals(b.Name, sent.Name, StringComparison.OrdinalIgnoreCase))
                   ?? sent;
        }

        // The address sent with a user is kept as one of that user's addresses, with an id of its own.
        private static void KeepUserAddress(User user)
        {
            var address = user.Address;
            if (address == null) return;
            if (address.Id == Guid.Empty || (Db.AddressOwners.TryGetValue(address.Id, out var owner) && owner != user.Id))
            {
                address.Id = Guid.NewGuid();
                address.CreatedAt = Settings.UtcNow.ToUtcTime();
            }

            address.LastModified = Settings.UtcNow.ToUtcTime();
            Db.Addresses[address.Id] = address;
            Db.AddressOwners[address.Id] = user.Id;
        }

        private static async System.Threading.Tasks.Task<IResult> SaveAddress(HttpContext ctx, Guid u, bool create)
        {
            var denied = Auth.RequireUser(ctx, u, out _);
            if (denied != null) return denied;
            var address = await Json.Read<Address>(ctx.Request);
            if (address == null) return Json.Error(400, "No address");
            // The app asks for a postcode only in the UK, so an address elsewhere may come without one.
            if (!string.IsNullOrWhiteSpace(address.PostalCode) && !ValidPostalCode(address.PostalCode)) return Json.Error(400, "The postal code is not valid");
            lock (Db.Sync)
            {
                if (create)
                {
                    address.Id = address.Id == Guid.Empty || Db.Addresses.ContainsKey(address.Id) ? Guid.NewGuid() : address.Id;
                    address.CreatedAt = Settings.UtcNow.ToUtcTime();
                }
                else
                {
                    if (!Db.Addresses.TryGetValue(address.Id, out var stored) || Db.AddressOwners[address.Id] != u) return Results.NotFound();
                    address.CreatedAt = stored.CreatedAt;
                }

                address.LastModified = Settings.UtcNow.ToUtcTime();
                Db.Addresses[address.Id] = address;
                Db.AddressOwners[address.Id] = u;
                return Json.Ok(address);
            }
        }

        private static Address Copy(Address address) => new Address
        {
            Id = Guid.Empty, AddressLineOne = address.AddressLineOne, AddressLineTwo = address.AddressLineTwo, AddressLineThree = address.AddressLineThree,
            TownOrCity = address.TownOrCity, CountyOrState = address.CountyOrState, PostalCode = address.PostalCode, CountryAlpha2Code = address.CountryAlpha2Code,
            CreatedAt = UtcTime.Undefined, LastModified = UtcTime.Undefined
        };

        private static string NormalisePostalCode(string postalCode) => (postalCode ?? "").Replace(" ", "").ToUpperInvariant();

        private static readonly Regex UkPostcode = new Regex(@"^[A-Z]{1,2}[0-9][A-Z0-9]?[0-9][A-Z]{2}$");
        private static readonly Regex OtherPostalCode = new Regex(@"^[A-Z0-9\-]{3,10}$");

        /// <summary>
        /// UK-shaped codes must be a whole UK postcode; others need 3 to 10 letters, digits or hyphens.
        /// </summary>
        public static bool ValidPostalCode(string postalCode)
        {
            var code = NormalisePostalCode(postalCode);
            if (code.Length >= 5 && char.IsLetter(code[0]) && code.Any(char.IsDigit) && char.IsLetter(code[code.Length - 1]))
                return UkPostcode.IsMatch(code);
            return OtherPostalCode.IsMatch(code);
        }

        private static string SniffImageType(byte[] bytes)
        {
            if (bytes.Length >= 3 && bytes[0] == 0xFF && bytes[1] == 0xD8 && bytes[2] == 0xFF) return "image/jpeg";
            if (bytes.Length >= 8 && bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47) return "image/png";
            if (bytes.Length >= 6 && bytes[0] == 'G' && bytes[1] == 'I' && bytes[2] == 'F') return "image/gif";
            return null;
        }
    }

    /// <summary>
    /// Reference data the service holds: breeds and countries.
    /// </summary>
    public static class Seed
    {
        public static readonly Country[] Countries =
        {
            new Country { Alpha2Code = "GB", CountryName = "United Kingdom" },
            new Country { Alpha2Code = "IE", CountryName = "Ireland" },
            new Country { Alpha2Code = "US", CountryName = "United States" },
            new Country { Alpha2Code = "FR", CountryName = "France" },
            new Country { Alpha2Code = "DE", CountryName = "Germany" },
            new Country { Alpha2Code = "NL", CountryName = "Netherlands" },
            new Country { Alpha2Code = "ES", CountryName = "Spain" },
            new Country { Alpha2Code = "SE", CountryName = "Sweden" }
        };

        public static void Breeds()
        {
            lock (Db.Sync)
            {
                Db.Breeds.Add(DogBreed.MixedBreedSmall);
                Db.Breeds.Add(DogBreed.MixedBreedMedium);
                Db.Breeds.Add(DogBreed.MixedBreedLarge);
                // name, family, weight kg, height cm, lifespan years, daily exercise minutes, stride m, exercise level
                Add("Beagle", "Hound", 9, 11, 33, 41, 12, 15, 60, 0.75, "Medium");
                Add("Border Collie", "Herding", 14, 20, 46, 56, 12, 15, 120, 1.0, "High");
                Add("Cocker Spaniel", "Gundog", 12, 15, 36, 41, 12, 15, 60, 0.8, "Medium");
                Add("Dachshund", "Hound", 7, 15, 20, 27, 12, 16, 45, 0.45, "Low");
                Add("German Shepherd", "Pastoral", 22, 40, 55, 65, 9, 13, 120, 1.3, "High");
                Add("Golden Retriever", "Gundog", 25, 34, 51, 61, 10, 12, 120, 1.2, "High");
                Add("Jack Russell Terrier", "Terrier", 6, 8, 25, 30, 13, 16, 60, 0.55, "High");
                Add("Labrador Retriever", "Gundog", 25, 36, 55, 62, 10, 12, 120, 1.2, "High");
                Add("Staffordshire Bull Terrier", "Terrier", 11, 17, 36, 41, 12, 14, 60, 0.8, "Medium");
                Add("Whippet", "Hound", 9, 14, 44, 51, 12, 15, 60, 1.1, "Medium");
                Db.Touch("breeds");
            }
        }

        private static void Add(string name, string family, int minKg, int maxKg, int minCm, int maxCm, int minYears, int maxYears,
            int exerciseMinutes, double strideM, string exerciseLevel)
        {
            var adultFromMonths = maxKg > 30 ? 18 : maxKg > 15 ? 12 : 9;
            Db.Breeds.Add(new DogBreed
            {
                Id = NameGuid(name),
                CreatedAt = new UtcTime(2020, 1, 1, 0, 0, 0),
                LastModified = new UtcTime(2020, 1, 1, 0, 0, 0),
                Name = name,
                Family = family,
                MinimumWeightKg = minKg,
                MaximumWeightKg = maxKg,
                MinimumSizeCm = minCm,
                MaximumSizeCm = maxCm,
                MinimumLifespanYr = minYears,
                MaximumLifespanYr = maxYears,
                DailyExerciseMinutes = exerciseMinutes,
                DefaultStrideLengthM = strideM,
                SortRegion = 0,
                ExerciseLevel = exerciseLevel,
                // Monitor settings: stride (cm), weight range (kg), size range (cm), exercise minutes, adult age.
                Settings = new[]
                {
                    (byte) (strideM * 100), (byte) minKg, (byte) maxKg, (byte) minCm, (byte) maxCm,
                    (byte) (exerciseMinutes & 0xFF), (byte) (exerciseMinutes >> 8), (byte) adultFromMonths, (byte) 0, (byte) 0, (byte) 0, (byte) 0, (byte) 0
                },
                AdultFromAgeInMonths = adultFromMonths,
                SeniorFromAgeInMonths = minYears * 12 - 24
            });
        }

        /// <summary>
        /// A stable id per breed name, so breed ids survive a restart.
        /// </summary>
        private static Guid NameGuid(string name)
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes("breed:" + name)));
        }
    }
}
