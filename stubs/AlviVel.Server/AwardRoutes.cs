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

        private static readonly (string Key, string Title, string Description, string Animation)[] Badges =
        {
            ("first-steps", "First steps", "Record your first day of activity", "badge_first_steps.json"),
            ("goal-getter", "Goal getter", "Meet the daily activity goal", "badge_goal_getter.json"),
            ("three-in-a-row", "Three in a row", "Meet the daily activity goal three days running", "badge_three_in_a_row.json"),
            ("week-warrior", "Week warrior", "Meet the daily activity goal seven days running", "badge_week_warrior.json"),
            ("ten-k", "10 km club", "Travel 10 km in total", "badge_ten_k.json"),
            ("marathon", "Marathon", "Travel a marathon's 42.2 km in total", "badge_marathon.json")
        };

        public static void Map(RouteGroupBuilder g)
        {
            g.MapGet("/api/{u:guid}/points/{d:guid}", (HttpContext ctx, Guid u, Guid d, string locale) =>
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
                        ["Months"] = JToken.FromObject(Months(dog, points, DateTime.UtcNow.AddMonths(-2), DateTime.UtcNow, culture)),
                        ["CurrentPointBalance"] = total,
                        ["TotalPointBalance"] = total,
                        ["MembershipStartDate"] = JToken.FromObject(membershipStart.ToDate())
                    });
                }
            });

            g.MapGet("/api/{u:guid}/tariffs/{d:guid}", (HttpContext ctx, Guid u, Guid d) =>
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

            g.MapGet("/api/{u:guid}/points/{d:guid}/transactions", (HttpContext ctx, Guid u, Guid d, string startDate, string endDate, string locale) =>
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

            g.MapPost("/api/Points", async (HttpContext ctx) =>
            {
                var account = Auth.Caller(ctx);
                if (account?.UserId == null) return Results.Unauthorized();
                var trigger = await Json.Read<TriggerDto>(ctx.Request);
                if (trigger == null) return Json.Error(400, "A trigger is required");
                lock (Db.Sync)
                {
                    if (!Db.Dogs.TryGetValue(trigger.DogId, out var dog) || !Db.DogOwners[trigger.DogId].Contains(account.UserId.Value))
                        return Results.NotFound();
                    if (Db.HasMembership(dog.Id)) Award(dog, trigger.TriggerType, DateTime.UtcNow);
                }

                return Results.Ok();
            });

            g.MapGet("/api/{u:guid}/badges/{d:guid}", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync) return Json.Ok(BadgePage(dog));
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
            var since = Activity.LocalDate(dog, Db.Memberships[dog.Id].StartedAt);
            var today = Activity.LocalDate(dog, DateTime.UtcNow);
            var streak = 0;
            foreach (var day in Activity.DaysWithData(dog, since, today))
            {
                var date = day.Date.ToDateTime();
                var (_, end) = Activity.DayRange(dog, date);
                var goalMet = day.Activeness >= day.UserGoal && day.UserGoal > 0;
                streak = goalMet && points.Any(p => p.Key == "goal:" + date.AddDays(-1).ToString("yyyy-MM-dd")) ? streak + 1 : goalMet ? 1 : 0;
                if (!goalMet) continue;
                Add(dog, "goal:" + date.ToString("yyyy-MM-dd"), "Daily activity goal achieved", DailyGoalPoints, end.AddSeconds(-1));
                if (streak % 7 == 0) Add(dog, "week:" + date.ToString("yyyy-MM-dd"), "Activity goal achieved seven days running", WeekStreakPoints, end.AddSeconds(-1));
            }

            var after = points.Sum(p => p.Amount);
            var newTier = Tiers.Last(t => t.Threshold <= after);
            if (newTier != Tiers.Last(t => t.Threshold <= before) && Db.DogOwners.TryGetValue(dog.Id, out var owners))
                foreach (var owner in owners)
                    HandlerRoutes.AddRemoteMessage(owner, "TierChange", new JObject { ["DogId"] = dog.Id, ["TierId"] = newTier.Id });
            return points;
        }

        private static void Add(Dog dog, string key, string description, int amount, DateTime at)
        {
            var points = Db.Points[dog.Id];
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

        private static BadgePageDto BadgePage(Dog dog)
        {
            var days = Activity.DaysWithData(dog, DateTime.MinValue.Date, DateTime.MaxValue.Date);
            var distanceKm = Activity.TotalDistanceMetres(dog) / 1000.0;
            var page = new BadgePageDto { CompletedBadges = new List<CompletedBadgeDto>(), InProgressBadges = new List<InProgressBadgeDto>() };

            DateTime? firstActive = days.Where(d => d.Activeness > 0).Select(d => (DateTime?) d.Date.ToDateTime()).FirstOrDefault();
            Result(page, Badges[0], firstActive, firstActive != null ? 1 : 0, 1, "1 active day to go");
            Streak(page, Badges[1], days, 1);
            Streak(page, Badges[2], days, 3);
            Streak(page, Badges[3], days, 7);
            Distance(page, Badges[4], dog, 10);
            Distance(page, Badges[5], dog, 42.195);
            return page;

            void Streak(BadgePageDto p, (string, string, string, string) badge, List<ActivityDay> all, int needed)
            {
                int run = 0, best = 0;
                DateTime? done = null, previous = null;
                foreach (var day in all)
                {
                    var date = day.Date.ToDateTime();
                    var met = day.UserGoal > 0 && day.Activeness >= day.UserGoal;
                    run = met ? (previous == date.AddDays(-1) ? run + 1 : 1) : 0;
                    previous = met ? date : (DateTime?) null;
                    best = Math.Max(best, run);
                    if (run >= needed && done == null) done = date;
                }

                var remaining = needed - Math.Min(best, needed);
                Result(p, badge, done, Math.Min(best, needed), needed, remaining == 1 ? "1 more day" : $"{remaining} more days");
            }

            void Distance(BadgePageDto p, (string, string, string, string) badge, Dog d, double km)
            {
                DateTime? done = null;
                if (distanceKm >= km)
                {
                    var sum = 0.0;
                    foreach (var day in days)
                    {
                        sum += day.TotalDistance / 1000.0;
                        if (sum >= km)
                        {
                            done = day.Date.ToDateTime();
                            break;
                        }
                    }

                    done ??= days.Last().Date.ToDateTime();
                }

                Result(p, badge, done, Math.Min(distanceKm, km), km, string.Format(CultureInfo.InvariantCulture, "{0:0.0} km to go", Math.Max(0, km - distanceKm)));
            }
        }

        private static void Result(BadgePageDto page, (string Key, string Title, string Description, string Animation) badge, DateTime? completedOn,
            double progress, double needed, string remainingText)
        {
            var animation = new BadgeAnimationDto { FileName = badge.Animation, EndFrame = 120, BuildStart = 0, ProgressStart = 20, ProgressEnd = 90, SparkleStart = 95 };
            if (completedOn != null)
                page.CompletedBadges.Add(new CompletedBadgeDto
                {
                    BadgeId = NameGuid("badge:" + badge.Key), Title = badge.Title, Description = badge.Description, Animation = animation,
                    DateCompleted = completedOn.Value.ToDate()
                });
            else
                page.InProgressBadges.Add(new InProgressBadgeDto
                {
                    BadgeId = NameGuid("badge:" + badge.Key), Title = badge.Title, Description = badge.Description, Animation = animation,
                    ProportionalProgress = needed <= 0 ? 0 : Math.Round(progress / needed, 3), ProgressRemainingText = remainingText
                });
        }

        private static TierDto Tier(string name, string dogTierName, int threshold, int r, int g, int b) => new TierDto
        {
            Id = NameGuid("tier:" + name),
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
