// Stand-in for the AlviVel award service: points from activity goals and app triggers, tiers, tariff, badges.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AlviVel.AwardService.Core.Awarding;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Time;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public static class AwardRoutes
    {
        private const int DailyGoalPoints = 10;
        private const int WeekStreakPoints = 50;
        private const int WeightPoints = 5;
        private const int IdealWeightPoints = 10;
        private const int PhotoPoints = 10;
        private const int FetchPoints = 1;

        private static readonly TierDto[] Tiers =
        {
            Tier("Bronze", "Bronze Pup", 0, 205, 127, 50),
            Tier("Silver", "Silver Hound", 500, 170, 170, 180),
            Tier("Gold", "Gold Champion", 1500, 230, 185, 40),
            Tier("Platinum", "Platinum Legend", 3000, 120, 200, 210)
        };

        public static void Map(RouteGroupBuilder routes)
        {
            routes.MapGet("/api/{u:guid}/points/{d:guid}", (HttpContext ctx, Guid u, Guid d, string locale) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    if (!Db.HasMembership(d)) return Json.Ok(null);
                    var points = Refresh(dog);
                    var total = points.Sum(p => p.Amount);
                    var current = Tiers.Last(t => t.Threshold <= total);
                    var next = Tiers.FirstOrDefault(t => t.Threshold > total);
                    var membershipStart = Db.Memberships[d].StartedAt.Date;
                    var culture = Activity.Culture(locale);
                    return Json.Ok(new JObject
                    {
                        ["CurrentTier"] = JToken.FromObject(current),
                        ["NextTier"] = next == null ? JValue.CreateNull() : JToken.FromObject(next),
                        ["Months"] = JToken.FromObject(Months(dog, points, Settings.UtcNow.AddMonths(-2), Settings.UtcNow, culture)),
                        ["CurrentPointBalance"] = total,
                        ["TotalPointBalance"] = total,
                        ["MembershipStartDate"] = JToken.FromObject(membershipStart.ToDate())
                    });
                }
            });

            routes.MapGet("/api/{u:guid}/tariffs/{d:guid}", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                return Json.Ok(new TariffPageDto
                {
                    Tiers = Tiers.ToList(),
                    TariffLineItems = new List<TariffLineItemDto>
                    {
                        new TariffLineItemDto { Description = "Daily activity goal achieved", Points = DailyGoalPoints },
                        new TariffLineItemDto { Description = "Activity goal achieved seven days running", Points = WeekStreakPoints },
                        new TariffLineItemDto { Description = "Weight recorded (once a day)", Points = WeightPoints },
                        new TariffLineItemDto { Description = "Ideal weight set", Points = IdealWeightPoints },
                        new TariffLineItemDto { Description = "Profile photo added", Points = PhotoPoints },
                        new TariffLineItemDto { Description = "Monitor data fetched (once a day)", Points = FetchPoints }
                    }
                });
            });

            routes.MapGet("/api/{u:guid}/points/{d:guid}/transactions", (HttpContext ctx, Guid u, Guid d, string startDate, string endDate, string locale) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                if (!ActivityRoutes.TryDate(startDate, out var start) || !ActivityRoutes.TryDate(endDate, out var end))
                    return Json.Error(400, "startDate and endDate are required");
                lock (Db.Sync)
                {
                    var points = Db.HasMembership(d) ? Refresh(dog) : new List<PointsEntry>();
                    return Json.Ok(Months(dog, points, start, end.AddDays(1).AddTicks(-1), Activity.Culture(locale)));
                }
            });

            routes.MapPost("/api/Points", async (HttpContext ctx) =>
            {
                var account = Auth.Caller(ctx);
                if (account?.UserId == null) return Results.Unauthorized();
                var trigger = await Json.Read<TriggerDto>(ctx.Request);
                if (trigger == null) return Json.Error(400, "A trigger is required");
                lock (Db.Sync)
                {
                    if (!Db.Dogs.TryGetValue(trigger.DogId, out var dog) || !Db.DogOwners[trigger.DogId].Contains(account.UserId.Value))
                        return Results.NotFound();
                    if (Db.HasMembership(dog.Id)) Award(dog, trigger.TriggerType, Settings.UtcNow);
                }

                return Results.Ok();
            });

            routes.MapGet("/api/{u:guid}/badges/{d:guid}", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync) return Json.Ok(AwardRules.BadgePage(dog));
            });
        }

        /// <summary>
        /// Points for a trigger the app reports; those worth points once a day or once ever are keyed so they are
        /// not awarded twice.
        /// </summary>
        public static void Award(Dog dog, TriggerType trigger, DateTime at)
        {
            var day = Activity.LocalDate(dog, at).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            switch (trigger)
            {
                case TriggerType.WeightMeasurement:
                    Add(dog, "weight:" + day, "Weight recorded", WeightPoints, at);
                    break;
                case TriggerType.IdealWeightSet:
                    Add(dog, "ideal-weight", "Ideal weight set", IdealWeightPoints, at);
                    break;
                case TriggerType.AddProfilePhoto:
                    if (dog.ProfilePhotoId != null) Add(dog, "photo", "Profile photo added", PhotoPoints, at);
                    break;
                case TriggerType.MonitorFetch:
                    if (Activity.HasData(dog.Id)) Add(dog, "fetch:" + day, "Monitor data fetched", FetchPoints, at);
                    break;
            }

            Refresh(dog);
        }

        /// <summary>
        /// Brings the dog's points up to date with its activity since the membership began: a day's goal met, and
        /// each full week of goals met running. Sends a tier change message when the total crosses a threshold.
        /// </summary>
        private static List<PointsEntry> Refresh(Dog dog)
        {
            if (!Db.Points.TryGetValue(dog.Id, out var points)) Db.Points[dog.Id] = points = new List<PointsEntry>();
            if (!Db.HasMembership(dog.Id)) return points;
            var before = points.Sum(p => p.Amount);
            foreach (var (key, description, at) in AwardRules.ActivityPoints(dog, Db.Memberships[dog.Id], 7))
                Add(dog, key, description, key.StartsWith("goal:") ? DailyGoalPoints : WeekStreakPoints, at);

            var after = points.Sum(p => p.Amount);
            var newTier = Tiers.Last(t => t.Threshold <= after);
            if (newTier != Tiers.Last(t => t.Threshold <= before) && Db.DogOwners.TryGetValue(dog.Id, out var owners))
                foreach (var owner in owners)
                    HandlerRoutes.AddRemoteMessage(owner, "TierChange", new JObject { ["DogId"] = dog.Id, ["TierId"] = newTier.Id });
            return points;
        }

        private static void Add(Dog dog, string key, string description, int amount, DateTime at)
        {
            if (!Db.Points.TryGetValue(dog.Id, out var points)) Db.Points[dog.Id] = points = new List<PointsEntry>();
            if (points.Any(p => p.Key == key)) return;
            points.Add(new PointsEntry { Key = key, Description = description, Amount = amount, Time = at });
        }

        private static List<MonthDto> Months(Dog dog, List<PointsEntry> points, DateTime fromUtc, DateTime toUtc, CultureInfo culture)
        {
            return points.Where(p => p.Time >= fromUtc && p.Time <= toUtc)
                .GroupBy(p => Activity.LocalDate(dog, p.Time))
                .GroupBy(day => new DateTime(day.Key.Year, day.Key.Month, 1))
                .OrderByDescending(month => month.Key)
                .Select(month =>
                {
                    var dto = new MonthDto
                    {
                        MonthText = month.Key.ToString("MMMM yyyy", culture),
                        Month = month.Key.ToDate(),
                        TotalPoints = month.Sum(day => day.Sum(p => p.Amount))
                    };
                    dto.PointsTransactionDays = month.OrderByDescending(day => day.Key).Select(day =>
                    {
                        var dayDto = new PointsTransactionDayDto { DayText = Activity.DayText(day.Key, culture.Name), Time = day.Key.ToDate() };
                        dayDto.PointsTransactions = day.Select(p => new PointsTransactionDto { Description = p.Description, Amount = p.Amount }).ToArray();
                        return dayDto;
                    }).ToArray();
                    return dto;
                }).ToList();
        }

        private static TierDto Tier(string name, string dogTierName, int threshold, int r, int g, int b) => new TierDto
        {
            // The tiers' fixed ids, as the app knows them (AlviVel.Common StaticTiers; tier change messages name them).
            Id = Guid.Parse(name switch
            {
                "Bronze" => "a5d7033a-2ffd-46f0-9ae9-248872465272",
                "Silver" => "822b44a4-1463-40a8-8b46-376ac0b4c96c",
                "Gold" => "125b29bc-198f-4bd3-9a3a-df786fbc5a89",
                _ => "9c576292-63a9-4323-9c17-54b3fbddd50c"
            }),
            Name = name,
            DogTierName = dogTierName,
            Threshold = threshold,
            ColourRGB = new ColourRGB { Red = r, Green = g, Blue = b },
            ImageSource = "tier_" + name.ToLowerInvariant() + ".png"
        };

        private static Guid NameGuid(string name)
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
        }
    }
}
