// Stand-in for the AlviVel pack area service: statistics and leaderboards over the dogs and activity held here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;
using AlviVel.PackArea.DataTransfer.Dtos;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace AlviVel.Server
{
    public static class PackRoutes
    {
        private const int NewestCount = 10;
        private const int PopularCount = 5;
        private const int LeaderboardTop = 5;

        public static void Map(RouteGroupBuilder routes)
        {
            routes.MapGet("/api/statistics/dogs/newest", (HttpContext ctx) =>
            {
                if (Auth.Caller(ctx) == null) return Results.Unauthorized();
                lock (Db.Sync)
                {
                    var newest = Db.Dogs.Values.Where(d => d.IsVisibleInPack).OrderByDescending(d => d.CreatedAt.ToDateTime()).Take(NewestCount)
                        .Select(d => new NewestDogDto { Name = d.Name, Breed = Db.BreedOf(d).Name, ImageUrl = PhotoUrl(ctx, d), CreatedAt = d.CreatedAt })
                        .ToList();
                    return Json.Ok(new NewestDogResponseDto { NewestDogs = newest, NumberOfRecords = newest.Count, QueryTime = Now() });
                }
            });

            routes.MapGet("/api/statistics/{u:guid}/dogs/popularnames", (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var mine = Db.DogsOf(u).Select(d => Key(d.Name)).ToHashSet();
                    var all = Db.Dogs.Values.Where(d => !string.IsNullOrWhiteSpace(d.Name)).ToList();
                    var counted = all.GroupBy(d => Key(d.Name)).Select(group => new MostPopularDogNameDto
                    {
                        DogName = group.First().Name.Trim(),
                        Count = group.Count(),
                        Percentage = Math.Round(100.0 * group.Count() / all.Count, 1),
                        IsUsersDog = mine.Contains(group.Key)
                    }).OrderByDescending(x => x.Count).ThenBy(x => x.DogName).ToList();
                    var top = counted.Take(PopularCount).ToList();
                    return Json.Ok(new MostPopularDogNameResponseDto
                    {
                        MostPopularDogNames = top,
                        UsersDogsNotInMostPopular = counted.Skip(PopularCount).Where(x => x.IsUsersDog).ToList(),
                        PopulationCount = all.Count,
                        NumberOfRecords = top.Count,
                        QueryTime = Now()
                    });
                }
            });

            routes.MapGet("/api/statistics/{u:guid}/dogs/popularbreeds", (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    var mine = Db.DogsOf(u).Select(d => Db.BreedOf(d).Name).ToHashSet();
                    var all = Db.Dogs.Values.ToList();
                    var counted = all.GroupBy(d => Db.BreedOf(d).Name).Select(group => new MostPopularDogBreedsDto
                    {
                        DogBreedName = group.Key,
                        Count = group.Count(),
                        Percentage = Math.Round(100.0 * group.Count() / all.Count, 1),
                        IsUsersDog = mine.Contains(group.Key)
                    }).OrderByDescending(x => x.Count).ThenBy(x => x.DogBreedName).ToList();
                    var top = counted.Take(PopularCount).ToList();
                    return Json.Ok(new MostPopularDogBreedsResponseDto
                    {
                        MostPopularDogBreedsDtos = top,
                        UserBreedNotInMostPopular = counted.Skip(PopularCount).Where(x => x.IsUsersDog).ToList(),
                        PopulationCount = all.Count,
                        NumberOfRecords = top.Count,
                        QueryTime = Now()
                    });
                }
            });

            routes.MapGet("/api/leaderboards/{u:guid}/dogs/leaderboards", (HttpContext ctx, Guid u, string locale, string deviceTimeZone, string range) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                var filter = Enum.TryParse<PackFilterRange>(range, true, out var parsed) ? parsed : PackFilterRange.Default;
                var culture = Activity.Culture(locale);
                lock (Db.Sync) return Json.Ok(Leaderboards(ctx, u, filter, culture, deviceTimeZone));
            });
        }

        private static LeaderboardResponseDto Leaderboards(HttpContext ctx, Guid userId, PackFilterRange range, CultureInfo culture, string deviceTimeZone)
        {
            var now = Settings.UtcNow;
            var from = range switch
            {
                PackFilterRange.Month => now.AddDays(-30),
                PackFilterRange.Year => now.AddDays(-365),
                PackFilterRange.AllTime => DateTime.MinValue,
                _ => now.AddDays(-7)
            };
            var mine = Db.DogsOf(userId).ToList();
            var exclusions = mine.Where(d => !d.IsVisibleInPack)
                .Select(d => new LeaderboardExclusionDto { DogId = d.Id, DogName = d.Name, Reason = ExclusionType.Invisible }).ToList();
            var ranked = Db.Dogs.Values.Where(d => d.IsVisibleInPack).Select(d => (Dog: d, Blocks: Activity.Blocks(d.Id, from, now), Steps: Activity.Steps(d.Id, from, now)))
                .Where(x => x.Blocks.Count > 0 || x.Steps > 0).ToList();
            exclusions.AddRange(mine.Where(d => d.IsVisibleInPack && ranked.All(x => x.Dog.Id != d.Id))
                .Select(d => new LeaderboardExclusionDto { DogId = d.Id, DogName = d.Name, Reason = ExclusionType.Filtered }));

            var refreshedAt = now;
            try
            {
                if (!string.IsNullOrEmpty(deviceTimeZone)) refreshedAt = TimeZoneInfo.ConvertTimeFromUtc(now, TimeZoneInfo.FindSystemTimeZoneById(deviceTimeZone));
            }
            catch (Exception)
            {
            }

            var boards = new List<LeaderboardDto>
            {
                Board(ctx, "Most active", 0, ranked.Select(x => (x.Dog, (double) x.Blocks.Sum(b => b.Walking + b.Running + b.Playing))).ToList(),
                    v => string.Format(culture, "{0:N0} mins", v), userId, refreshedAt, culture),
                Board(ctx, "Furthest travelled", 1, ranked.Select(x => (x.Dog, Activity.Metres(x.Dog, x.Steps) / 1000.0)).ToList(),
                    v => string.Format(culture, "{0:N1} km", v), userId, refreshedAt, culture),
                Board(ctx, "Most playful", 2, ranked.Select(x => (x.Dog, (double) x.Blocks.Sum(b => b.Playing))).ToList(),
                    v => string.Format(culture, "{0:N0} mins", v), userId, refreshedAt, culture)
            };
            return new LeaderboardResponseDto { Leaderboards = boards, Exclusions = exclusions };
        }

        /// <summary>
        /// The top dogs, then the user's dogs outside the top and the average dog.
        /// </summary>
        private static LeaderboardDto Board(HttpContext ctx, string title, int order, List<(Dog Dog, double Value)> values, Func<double, string> format,
            Guid userId, DateTime refreshedAt, CultureInfo culture)
        {
            var ordered = values.OrderByDescending(x => x.Value).ThenBy(x => x.Dog.Name).ToList();
            var items = ordered.Select((x, i) => new LeaderboardItemDto
            {
                Rank = i + 1,
                Name = x.Dog.Name,
                Value = format(x.Value),
                Photo = PhotoUrl(ctx, x.Dog),
                IsUsersDog = Db.DogOwners.TryGetValue(x.Dog.Id, out var owners) && owners.Contains(userId)
            }).ToList();
            var bottom = items.Skip(LeaderboardTop).Where(i => i.IsUsersDog).ToList();
            if (ordered.Count > 0)
                bottom.Add(new LeaderboardItemDto { Name = "Average dog", Value = format(ordered.Average(x => x.Value)), IsAverageDog = true, Photo = "" });
            return new LeaderboardDto
            {
                Title = title,
                Top = items.Take(LeaderboardTop).ToList(),
                Bottom = bottom,
                RefreshedAt = refreshedAt.ToString("g", culture),
                DisplayOrder = order,
                NumberOfRecords = items.Count,
                QueryTime = Now()
            };
        }

        /// <summary>
        /// The legacy API's photo address for the dog's profile photo, on the host the request came to.
        /// </summary>
        private static string PhotoUrl(HttpContext ctx, Dog dog)
        {
            if (dog.ProfilePhotoId == null || !Db.DogOwners.TryGetValue(dog.Id, out var owners) || owners.Count == 0) return "";
            return $"{ctx.Request.Scheme}://{ctx.Request.Host}/legacy/Users/{owners[0]:D}/Dogs/{dog.Id:D}/Photos/{dog.ProfilePhotoId.Value:D}";
        }

        private static string Key(string name) => (name ?? "").Trim().ToLowerInvariant();

        private static UtcTime Now() => Settings.UtcNow.ToUtcTime();
    }
}
