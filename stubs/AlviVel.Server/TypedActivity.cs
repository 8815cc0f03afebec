// Stand-in for the AlviVel activity service: month/day pages, total distance, fetch preload and fetch upload.
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.AwardService.Core.Awarding;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public static class TypedActivity
    {
        private static readonly CustomNewtonsoftSerialisation Serialisation = new CustomNewtonsoftSerialisation(new NewtonsoftJsonSerialiserShim());

        /// <summary>
        /// A monitor reporting less than this is asked to be charged.
        /// </summary>
        private const int LowBatteryMillivolts = 2600;

        public static void Map(RouteGroupBuilder routes)
        {
            routes.MapGet("/api/Users/{u:guid}/Dogs/{d:guid}/ActivityMonthAndDaysByMonth", (HttpContext ctx, Guid u, Guid d, string startDate, string endDate, string locale) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                if (!ActivityRoutes.TryDate(startDate, out var start) || !ActivityRoutes.TryDate(endDate, out var end))
                    return Json.Error(400, "startDate and endDate are required");
                var culture = Activity.Culture(locale);
                lock (Db.Sync)
                {
                    // By month: the whole months from the start date's to the end date's (the app pages back a month apart).
                    var months = Activity.DaysWithData(dog, new DateTime(start.Year, start.Month, 1), new DateTime(end.Year, end.Month, 1).AddMonths(1).AddDays(-1))
                        .GroupBy(day => new DateTime(day.Date.Year, day.Date.Month, 1))
                        .OrderByDescending(month => month.Key)
                        .Select(month =>
                        {
                            var dto = new ActivityMonthDto
                            {
                                FormattedDate = month.Key.ToString("MMMM yyyy", culture),
                                Date = month.Key.ToDate(),
                                ExerciseGoalsMet = month.Count(day => day.UserGoalAchieved)
                            };
                            dto.ActivityDays = month.OrderByDescending(day => day.Date.ToDateTime()).Select(day => new ActivityDayDto
                            {
                                FormattedDate = Activity.DayText(day.Date.ToDateTime(), locale),
                                Date = day.Date,
                                ExerciseGoal = day.UserGoal,
                                ExerciseMinutes = day.Activeness,
                                HasMetExerciseGoal = day.UserGoalAchieved,
                                PotteringMinutes = day.TotalPotteringMinutes,
                                RestingMinutes = day.TotalRestMinutes
                            }).ToArray();
                            return dto;
                        }).ToList();
                    return Json.Ok(months);
                }
            });

            // Called with or without a date range.
            routes.MapGet("/api/Users/{u:guid}/Dogs/{d:guid}/GetTotalDistance", (HttpContext ctx, Guid u, Guid d, string startDate, string endDate) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync)
                {
                    double metres;
                    if (ActivityRoutes.TryDate(startDate, out var start) && ActivityRoutes.TryDate(endDate, out var end))
                        metres = Activity.DaysWithData(dog, start, end).Sum(day => day.TotalDistance);
                    else
                        metres = Activity.TotalDistanceMetres(dog);
                    return Json.Ok(new TotalDistance { DistanceInMeters = metres, HasActivityData = Activity.HasData(d) });
                }
            });

            routes.MapGet("/api/Users/{u:guid}/Dogs/{d:guid}/CombinedActivity/{date}", (HttpContext ctx, Guid u, Guid d, string date) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                if (!ActivityRoutes.TryDate(date, out var day)) return Json.Error(400, "The date is not valid");
                lock (Db.Sync)
                {
                    var (start, end) = Activity.DayRange(dog, day);
                    var (_, endOfNext) = Activity.DayRange(dog, day.AddDays(1));
                    var latest = Db.ActivityBlocks.TryGetValue(d, out var all) && all.Count > 0 ? all.Keys.Last() : (DateTime?) null;
                    return Json.Ok(new ActivityDayPageDto
                    {
                        ActivityDay = Activity.Day(dog, day),
                        ActivityBlocks = Activity.Blocks(d, start, end),
                        StepBlocksForToday = Activity.StepBlocks(d, start, end),
                        StepBlocksForNextDay = Activity.StepBlocks(d, end, endOfNext),
                        // A dog wearing a monitor needs a fetch when its data stops more than an hour before now (or the day's end).
                        NeedsFetch = dog.Monitor != null && (latest == null || latest.Value.AddHours(1) < (end < Settings.UtcNow ? end : Settings.UtcNow))
                    });
                }
            });

            routes.MapGet("/api/User/{u:guid}/Fetch/PreLoad", (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                lock (Db.Sync)
                    return Json.Ok(new PreLoadDataDto
                    {
                        CurrentServerTime = Settings.UtcNow.ToUtcTime(),
                        Monitors = Db.DogsOf(u).Where(dog => dog.Monitor != null).Select(dog => new MonitorInfoDto
                        {
                            Id = dog.Monitor.Id,
                            DogId = dog.Id,
                            IeeeAddress = dog.Monitor.IeeeAddress,
                            ConnectionKey = dog.Monitor.ConnectionKey,
                            Model = dog.Monitor.Model,
                            Epoch = dog.Monitor.Epoch,
                            FirmwareUnknown = string.IsNullOrEmpty(dog.Monitor.FirmwareVersion),
                            HardwareUnknown = string.IsNullOrEmpty(dog.Monitor.HardwareVersion)
                        }).ToList()
                    });
            });

            routes.MapPost("/api/Fetch/{u:guid}", async (HttpContext ctx, Guid u) =>
            {
                var denied = Auth.RequireUser(ctx, u, out _);
                if (denied != null) return denied;
                var upload = await Json.Read<FetchDataDto>(ctx.Request);
                if (upload?.Fetches == null) return Json.Error(400, "No fetches");
                var processed = new ProcessedFetchDataDto { Fetches = new List<ProcessedFetchDto>(), LowBatteries = new List<LowBatteryDto>() };
                lock (Db.Sync)
                {
                    foreach (var fetch in upload.Fetches)
                    {
                        if (!Db.Dogs.TryGetValue(fetch.DogId, out var dog) || !Db.DogOwners[fetch.DogId].Contains(u)) continue;
                        if (!Db.Monitors.TryGetValue(fetch.MonitorId, out var monitor) || Db.MonitorOwners[fetch.MonitorId] != u) continue;
                        var epoch = fetch.MonitorEpoch != null && fetch.MonitorEpoch.IsValid ? fetch.MonitorEpoch.ToDateTime()
                            : monitor.Epoch != null && monitor.Epoch.IsValid ? monitor.Epoch.ToDateTime() : Settings.UtcNow;
                        var fetchedAt = fetch.Timestamp != null && fetch.Timestamp.IsValid ? fetch.Timestamp.ToDateTime() : Settings.UtcNow;
                        var (activity, steps, usedEpoch) = Activity.Decode(dog.Id, monitor.Id, epoch, fetchedAt, fetch.ActivityData, fetch.StepsData, fetch.TotalStepsAndCurrentHour);
                        Activity.MoveEpoch(dog.Id, monitor.Id, epoch, usedEpoch);
                        Activity.Store(dog.Id, activity, steps);
                        processed.Fetches.Add(new ProcessedFetchDto { DogId = dog.Id, ActivityBlocks = activity, StepBlocks = steps });
                        // The fetch as the SDK's sync reads the dog's fetch history (Fetches.All), at the fetch's own time.
                        Db.Occurrences.Add(new OccurrenceEntry
                        {
                            UserId = u, ParentId = dog.Id, ParentAlias = "Fetches", PropertyName = "All", DataAlias = "Fetch", Time = fetchedAt, ActionTime = Settings.UtcNow,
                            Occurrence = Serialisation.SerialiseToToken(new Occurrence<Fetch>(fetchedAt.ToUtcTime(), new Fetch((int) ((fetchedAt - usedEpoch).TotalSeconds / Activity.SecondsPerStamp),
                                activity.Count, new MonitorStatus(fetch.MonitorModel, fetch.Status), steps.Count, new Id<AlviVel.Common.Domain.Monitor>(monitor.Id))))
                        });

                        monitor.Epoch = usedEpoch.ToUtcTime();
                        monitor.Model = fetch.MonitorModel;
                        if (fetch.MonitorFirmware != null && fetch.MonitorFirmware.HasValue) monitor.FirmwareVersion = fetch.MonitorFirmware.Value;
                        if (fetch.MonitorHardware != null && fetch.MonitorHardware.HasValue) monitor.HardwareVersion = fetch.MonitorHardware.Value;
                        if (fetch.BatteryLevel != null && fetch.BatteryLevel.HasValue)
                        {
                            monitor.BatteryVoltage = fetch.BatteryLevel.Value.InMillivolts;
                            if (monitor.BatteryVoltage < LowBatteryMillivolts)
                            {
                                processed.LowBatteries.Add(new LowBatteryDto { DogName = dog.Name });
                                foreach (var owner in Db.DogOwners[dog.Id])
                                    HandlerRoutes.AddRemoteMessage(owner, "LowBattery",
                                        new JObject { ["DogId"] = dog.Id, ["LowBatteryLevel"] = fetch.BatteryLevel.Value.InVolts });
                            }
                        }

                        monitor.LastModified = Db.Touch("monitor:" + monitor.Id).ToUtcTime();
                        Db.Touch("monitors:" + u);
                        dog.LastSyncTime = Settings.UtcNow.ToUtcTime();
                        dog.LastModified = Db.Touch("dog:" + dog.Id).ToUtcTime();
                        Db.TouchDog(dog.Id);
                        if (Db.HasMembership(dog.Id)) AwardRoutes.Award(dog, TriggerType.MonitorFetch, Settings.UtcNow);
                    }
                }

                return Json.Ok(processed);
            });
        }
    }
}
