// Stand-in for the AlviVel activity service and IoT hub: monitor data decoded into activity and step blocks, days computed from them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Time;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json.Linq;

namespace AlviVel.Server
{
    public static class ActivityRoutes
    {
        /// <summary>
        /// Device-to-cloud messages from devices other than Bluetooth monitors (the location service's GPS monitors,
        /// by serial number); true when the device is known.
        /// </summary>
        public static Func<string, JObject, bool> OtherDevice;

        public static void Map(RouteGroupBuilder routes, WebApplication app)
        {
            routes.MapGet("/api/Users/{u:guid}/Dogs/{d:guid}/Activity/Days", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                if (!TryDate(ctx.Request.Query["startDate"], out var start) || !TryDate(ctx.Request.Query["endDate"], out var end))
                    return Json.Error(400, "startDate and endDate are required");
                lock (Db.Sync) return Json.Ok(Activity.DaysWithData(dog, start, end));
            });
            routes.MapGet("/api/Users/{u:guid}/Dogs/{d:guid}/AllActivityDays", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                lock (Db.Sync) return Json.Ok(Activity.DaysWithData(dog, DateTime.MinValue.Date, DateTime.MaxValue.Date));
            });
            routes.MapGet("/api/Users/{u:guid}/Dogs/{d:guid}/Activity/DayBlocks/{date}", (HttpContext ctx, Guid u, Guid d, string date) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                if (!TryDate(date, out var day)) return Json.Error(400, "The date is not valid");
                lock (Db.Sync) return Json.Ok(Activity.BlocksOfDay(dog, day));
            });
            routes.MapGet("/api/Users/{u:guid}/Dogs/{d:guid}/Activity/AverageBlocks", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out var dog);
                if (denied != null) return denied;
                if (!TryTime(ctx.Request.Query["startTime"], out var start) || !TryTime(ctx.Request.Query["endTime"], out var end))
                    return Json.Error(400, "startTime and endTime are required");
                lock (Db.Sync) return Json.Ok(Activity.AverageBlocks(dog, start, end));
            });
            routes.MapGet("/api/Users/{u:guid}/Dogs/{d:guid}/Activity/StepBlocks", (HttpContext ctx, Guid u, Guid d) =>
            {
                var denied = Auth.RequireDog(ctx, u, d, out _);
                if (denied != null) return denied;
                if (!TryTime(ctx.Request.Query["startTime"], out var start) || !TryTime(ctx.Request.Query["endTime"], out var end))
                    return Json.Error(400, "startTime and endTime are required");
                lock (Db.Sync) return Json.Ok(Activity.StepBlocks(d, start, end));
            });

            // IoT hub device-to-cloud events: {"ActivityBlocks":[...]} or {"StepBlocks":[...]} from a monitor's device id.
            app.MapPost("/devices/{id}/messages/events", async (HttpContext ctx, string id) =>
            {
                var body = await Json.ReadObject(ctx.Request);
                bool known;
                // Unlike Azure IoT Hub, which accepts a device-to-cloud event only with a valid
                // SAS token or certificate for a registered device, this stub reads no
                // credentials: an id that parses as the Guid of a known monitor is enough, and
                // other ids are accepted or refused only by the check on the next line.
                lock (Db.Sync) known = Guid.TryParse(id, out var parsedId) && Db.Monitors.ContainsKey(parsedId);
                if (!known)
                    return id == "AlviVelPhone" || OtherDevice?.Invoke(id, body) == true ? Results.NoContent() : Results.Unauthorized();
                lock (Db.Sync)
                {
                    var monitorId = Guid.Parse(id);
                    var attachedDog = Db.Dogs.Values.FirstOrDefault(dog => dog.Monitor?.Id == monitorId);
                    if (body["ActivityBlocks"] is JArray activity)
                    {
                        var blocks = activity.ToObject<List<ActivityBlock>>();
                        foreach (var block in blocks.Where(b => b.DogId == Guid.Empty)) block.DogId = attachedDog?.Id ?? Guid.Empty;
                        foreach (var byDog in blocks.Where(b => b.DogId != Guid.Empty && Db.Dogs.ContainsKey(b.DogId)).GroupBy(b => b.DogId))
                            Activity.Store(byDog.Key, byDog, Enumerable.Empty<StepBlockDto>());
                    }

                    if (body["StepBlocks"] is JArray steps)
                    {
                        var blocks = steps.ToObject<List<StepBlockDto>>();
                        foreach (var block in blocks.Where(b => b.DogId == Guid.Empty)) block.DogId = attachedDog?.Id ?? Guid.Empty;
                        foreach (var block in blocks.Where(b => b.MonitorId == Guid.Empty)) block.MonitorId = monitorId;
                        foreach (var byDog in blocks.Where(b => b.DogId != Guid.Empty && Db.Dogs.ContainsKey(b.DogId)).GroupBy(b => b.DogId))
                            Activity.Store(byDog.Key, Enumerable.Empty<ActivityBlock>(), byDog);
                    }
                }

                return Results.NoContent();
            });
            // Azure IoT Hub answers this cloud-to-device receive with 204 only when no message is
            // queued for the device; this stub keeps no queue and always answers 204, so a device
            // never receives a message here.
            app.MapGet("/devices/{id}/messages/deviceBound", (string id) => Results.NoContent());
        }

        public static bool TryDate(string text, out DateTime date)
        {
            date = default;
            if (string.IsNullOrEmpty(text) || !Date.TryParse(text, out var parsed) || parsed.IsUndefined) return false;
            date = parsed.ToDateTime().Date;
            return true;
        }

        public static bool TryTime(string text, out DateTime time)
        {
            time = default;
            if (string.IsNullOrEmpty(text) || !UtcTime.TryParse(text, out var parsed) || parsed.IsUndefined) return false;
            time = parsed.ToDateTime();
            return true;
        }
    }

    /// <summary>
    /// Activity kept per dog: ten-minute activity blocks and cumulative step readings, and what is worked out from them.
    /// Callers hold Db.Sync.
    /// </summary>
    public static class Activity
    {
        public const int SecondsPerStamp = 600;
        private const int StampsPerStepCount = 6;

        public static void Store(Guid dogId, IEnumerable<ActivityBlock> activityBlocks, IEnumerable<StepBlockDto> stepBlocks)
        {
            if (!Db.ActivityBlocks.TryGetValue(dogId, out var blocks)) Db.ActivityBlocks[dogId] = blocks = new SortedDictionary<DateTime, ActivityBlock>();
            foreach (var block in activityBlocks.Where(b => b.DataTime != null && b.DataTime.IsValid))
            {
                block.DogId = dogId;
                if (block.UpdateTime == null || block.UpdateTime.IsUndefined) block.UpdateTime = Settings.UtcNow.ToUtcTime();
                blocks[block.DataTime.ToDateTime()] = block;
            }

            if (!Db.StepBlocks.TryGetValue(dogId, out var steps)) Db.StepBlocks[dogId] = steps = new SortedDictionary<DateTime, StepBlockDto>();
            foreach (var step in stepBlocks.Where(s => s.DataTime != null && s.DataTime.IsValid))
            {
                step.DogId = dogId;
                steps[step.DataTime.ToDateTime()] = step;
            }

            Db.Touch("activity:" + dogId);
        }

        /// <summary>
        /// Moves what a monitor counted from an epoch to the epoch a fetch moved it to (the monitor's count ran ahead):
        /// the same stamp of the same monitor is the same block, whichever fetch brought it. The dog's blocks from
        /// that epoch on are the monitor's.
        /// </summary>
        public static void MoveEpoch(Guid dogId, Guid monitorId, DateTime from, DateTime to)
        {
            if (from == to) return;
            if (Db.ActivityBlocks.TryGetValue(dogId, out var blocks))
            {
                var moved = blocks.Where(b => b.Key >= from).ToList();
                foreach (var block in moved) blocks.Remove(block.Key);
                foreach (var block in moved) blocks[(block.Value.DataTime = (block.Key + (to - from)).ToUtcTime()).ToDateTime()] = block.Value;
            }

            if (Db.StepBlocks.TryGetValue(dogId, out var steps))
            {
                var moved = steps.Where(s => s.Key >= from && s.Value.MonitorId == monitorId).ToList();
                foreach (var step in moved) steps.Remove(step.Key);
                foreach (var step in moved) steps[(step.Value.DataTime = (step.Key + (to - from)).ToUtcTime()).ToDateTime()] = step.Value;
            }
        }

        /// <summary>
        /// Decodes one fetch. Activity chunks: a 2-byte little-endian start stamp, then one byte per ten-minute stamp
        /// (amplitude code in the low nibble, two five-minute categories in bits 4-5 and 6-7: resting, walking,
        /// playing, running). Step chunks: a start stamp, then one mini-float hourly count per six stamps, the first
        /// at start + 6. Totals: 4 bytes of counted steps and 2 of the hour in progress. Stamps count from the epoch.
        /// </summary>
        public static (List<ActivityBlock> Activity, List<StepBlockDto> Steps, DateTime Epoch) Decode(
            Guid dogId, Guid monitorId, DateTime epoch, DateTime fetchedAt, byte[][] activityChunks, byte[][] stepChunks, byte[][] totals)
        {
            var points = new List<(int Stamp, byte Effort, byte[] Counts)>();
            foreach (var chunk in activityChunks ?? new byte[0][])
            {
                if (chunk == null || chunk.Length < 2) continue;
                var stamp = (int) BitConverter.ToUInt16(chunk, 0);
                for (var i = 2; i < chunk.Length; i++, stamp++)
                {
                    var value = chunk[i];
                    var counts = new byte[4];
                    counts[(value >> 4) & 0x03] += 5;
                    counts[(value >> 6) & 0x03] += 5;
                    points.Add((stamp, (byte) (Math.Sqrt(MiniFloat4(value & 0x0F)) * 16d), counts));
                }
            }

            var stepPoints = new List<(int Stamp, int Rate)>();
            foreach (var chunk in stepChunks ?? new byte[0][])
            {
                if (chunk == null || chunk.Length < 2) continue;
                var stamp = (int) BitConverter.ToUInt16(chunk, 0);
                for (var i = 2; i < chunk.Length; i++)
                {
                    stamp += StampsPerStepCount;
                    stepPoints.Add((stamp, MiniFloat8(chunk[i])));
                }
            }

            var endStamp = Math.Max(points.Count == 0 ? 0 : points.Max(p => p.Stamp) + 1, stepPoints.Count == 0 ? 0 : stepPoints.Max(p => p.Stamp));
            // Data cannot end after the fetch; a monitor whose count ran ahead moves the epoch back.
            if (endStamp > 0 && epoch.AddSeconds((double) endStamp * SecondsPerStamp) > fetchedAt.AddSeconds(SecondsPerStamp))
                epoch = fetchedAt.AddSeconds(-(double) endStamp * SecondsPerStamp);

            var now = Settings.UtcNow.ToUtcTime();
            var activity = points.Select(p => new ActivityBlock
            {
                DogId = dogId,
                DataTime = epoch.AddSeconds((double) p.Stamp * SecondsPerStamp).ToUtcTime(),
                UpdateTime = now,
                Effort = p.Effort,
                Resting = p.Counts[0],
                Walking = p.Counts[1],
                Playing = p.Counts[2],
                Running = p.Counts[3]
            }).ToList();

            var total = totals?.FirstOrDefault(t => t != null && t.Length == 6);
            if (total != null)
                stepPoints.Add((Math.Max(endStamp, stepPoints.Count == 0 ? 0 : stepPoints.Max(p => p.Stamp)), BitConverter.ToUInt16(total, 4)));
            var steps = new List<StepBlockDto>();
            if (stepPoints.Count > 0)
            {
                var ordered = stepPoints.OrderBy(p => p.Stamp).ToList();
                // Cumulative counts run back from the monitor's total; without one they carry on from the last stored reading.
                long cumulative;
                if (total != null)
                    cumulative = BitConverter.ToUInt32(total, 0) + BitConverter.ToUInt16(total, 4) - ordered.Sum(p => (long) p.Rate);
                else
                    cumulative = LastCumulative(dogId, monitorId);
                foreach (var point in ordered)
                {
                    cumulative += point.Rate;
                    steps.Add(new StepBlockDto
                    {
                        DogId = dogId,
                        MonitorId = monitorId,
                        DataTime = epoch.AddSeconds((double) point.Stamp * SecondsPerStamp).ToUtcTime(),
                        CumulativeStepCount = (int) Math.Max(0, cumulative),
                        SecondsSinceEpoch = point.Stamp * SecondsPerStamp,
                        CreatedAt = now,
                        ServerTimestamp = now
                    });
                }
            }

            return (activity, steps, epoch);
        }

        private static long LastCumulative(Guid dogId, Guid monitorId) =>
            Db.StepBlocks.TryGetValue(dogId, out var steps)
                ? steps.Values.Where(s => s.MonitorId == monitorId).Select(s => (long) s.CumulativeStepCount).LastOrDefault()
                : 0;

        public static List<ActivityBlock> Blocks(Guid dogId, DateTime fromUtc, DateTime toUtc) =>
            Db.ActivityBlocks.TryGetValue(dogId, out var blocks)
                ? blocks.Where(b => b.Key >= fromUtc && b.Key < toUtc).Select(b => b.Value).ToList()
                : new List<ActivityBlock>();

        public static List<StepBlockDto> StepBlocks(Guid dogId, DateTime fromUtc, DateTime toUtc) =>
            Db.StepBlocks.TryGetValue(dogId, out var steps)
                ? steps.Where(s => s.Key >= fromUtc && s.Key < toUtc).Select(s => s.Value).ToList()
                : new List<StepBlockDto>();

        public static (DateTime Start, DateTime End) DayRange(Dog dog, DateTime localDate)
        {
            var zone = Db.ZoneOf(dog);
            var start = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localDate.Date, DateTimeKind.Unspecified), zone);
            var end = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(localDate.Date.AddDays(1), DateTimeKind.Unspecified), zone);
            return (start, end);
        }

        public static DateTime LocalDate(Dog dog, DateTime utc) =>
            TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), Db.ZoneOf(dog)).Date;

        public static List<ActivityBlock> BlocksOfDay(Dog dog, DateTime localDate)
        {
            var (start, end) = DayRange(dog, localDate);
            return Blocks(dog.Id, start, end);
        }

        /// <summary>
        /// Steps in a time range: the rise of each monitor's cumulative count over the readings in the range, a fall
        /// counting as a restart from zero.
        /// </summary>
        public static int Steps(Guid dogId, DateTime fromUtc, DateTime toUtc)
        {
            if (!Db.StepBlocks.TryGetValue(dogId, out var all)) return 0;
            var total = 0;
            foreach (var series in all.Values.GroupBy(s => s.MonitorId))
            {
                var previous = 0;
                foreach (var reading in series.OrderBy(s => s.DataTime.ToDateTime()))
                {
                    var time = reading.DataTime.ToDateTime();
                    var rise = reading.CumulativeStepCount >= previous ? reading.CumulativeStepCount - previous : reading.CumulativeStepCount;
                    if (time > fromUtc && time <= toUtc) total += rise;
                    previous = reading.CumulativeStepCount;
                }
            }

            return total;
        }

        /// <summary>The distance the steps cover by the shared rule (AlviVel.Common's DistanceCalculator: a stride spans four steps).</summary>
        public static double Metres(Dog dog, int steps) =>
            new AlviVel.Common.DistanceCalculation.Calculators.DistanceCalculator().GetDistance(steps, AlviVel.Common.UnitOfMeasure.Distance.From(AlviVel.Common.UnitOfMeasure.DistanceUnit.Metre, StrideMetres(dog))).In(AlviVel.Common.UnitOfMeasure.DistanceUnit.Metre);

        public static double StrideMetres(Dog dog) =>
            dog.OverriddenStrideLengthM > 0 ? dog.OverriddenStrideLengthM : Math.Max(0.3, Db.BreedOf(dog).DefaultStrideLengthM);

        /// <summary>
        /// The owner's distance calibration in force on the dog's local date (the SDK's DistanceAdjustment occurrences
        /// on the dog: the last one made on or before that day), as DistanceAdjustmentSeries.EffectiveOn picks it; 1 if none.
        /// </summary>
        public static double DistanceMultiplier(Dog dog, DateTime localDate) =>
            (double?) Db.Occurrences.Where(o => o.ParentId == dog.Id && o.DataAlias == "DistanceAdjustment" && !o.Deleted && LocalDate(dog, o.Time) <= localDate.Date)
                .OrderBy(o => o.Time).LastOrDefault()?.Occurrence?["Value"]?["Multiplier"] ?? 1;

        public static double WeightKg(Dog dog) =>
            dog.Weight <= 0 ? 0 : dog.WeightUnit == WeightUnit.Pound ? dog.Weight * 0.45359237 : dog.Weight;

        public static int Goal(Dog dog)
        {
            var recommended = Db.BreedOf(dog).DailyExerciseMinutes;
            return dog.OverridenGoal > 0 ? dog.OverridenGoal : recommended > 0 ? recommended : 60;
        }

        public static ActivityDay Day(Dog dog, DateTime localDate)
        {
            var (start, end) = DayRange(dog, localDate);
            var blocks = Blocks(dog.Id, start, end);
            var steps = Steps(dog.Id, start, end);
            var weight = WeightKg(dog);
            var day = new ActivityDay
            {
                DogId = dog.Id,
                Date = localDate.ToDate(),
                Blocks = blocks.Count,
                TotalWalkMinutes = blocks.Sum(b => b.Walking),
                TotalRunMinutes = blocks.Sum(b => b.Running),
                TotalPlayMinutes = blocks.Sum(b => b.Playing),
                TotalRestMinutes = blocks.Sum(b => b.AdjustedResting),
                TotalPotteringMinutes = blocks.Sum(b => b.Pottering),
                TotalDistance = Math.Round(Metres(dog, steps) * DistanceMultiplier(dog, localDate), 1),
                AggregatedEffort = blocks.Sum(b => (double) b.Effort),
                SumOfBlockEffortSquares = blocks.Sum(b => (double) b.Effort * b.Effort),
                UserGoal = Goal(dog),
                RecommendedGoal = Db.BreedOf(dog).DailyExerciseMinutes > 0 ? Db.BreedOf(dog).DailyExerciseMinutes : 60,
                WeightKg = weight,
                EarliestDataTime = blocks.Count == 0 ? UtcTime.Undefined : blocks.First().DataTime,
                LatestDataTime = blocks.Count == 0 ? UtcTime.Undefined : blocks.Last().DataTime,
                UpdateTime = blocks.Count == 0 ? UtcTime.Undefined : blocks.Max(b => b.UpdateTime.ToDateTime()).ToUtcTime()
            };
            // Resting energy for the part of the day covered, plus active energy per exercise minute.
            var restingPerDay = weight > 0 ? 70 * Math.Pow(weight, 0.75) : 0;
            day.TotalCalories = (int) Math.Round(restingPerDay * blocks.Count / 144.0 + day.Activeness * weight * 0.08);
            return day;
        }

        /// <summary>
        /// The dog's local dates that have activity or steps, within the range (inclusive).
        /// </summary>
        public static List<DateTime> DatesWithData(Dog dog, DateTime firstDate, DateTime lastDate)
        {
            var dates = new SortedSet<DateTime>();
            if (Db.ActivityBlocks.TryGetValue(dog.Id, out var blocks))
                foreach (var time in blocks.Keys) dates.Add(LocalDate(dog, time));
            if (Db.StepBlocks.TryGetValue(dog.Id, out var steps))
                foreach (var time in steps.Keys) dates.Add(LocalDate(dog, time));
            return dates.Where(d => d >= firstDate.Date && d <= lastDate.Date).ToList();
        }

        public static List<ActivityDay> DaysWithData(Dog dog, DateTime firstDate, DateTime lastDate) =>
            DatesWithData(dog, firstDate, lastDate).Select(d => Day(dog, d)).ToList();

        /// <summary>
        /// The typical day: for each ten-minute slot of the day, the mean of the blocks in that slot over the range,
        /// dated on the range's first day.
        /// </summary>
        public static List<ActivityBlock> AverageBlocks(Dog dog, DateTime fromUtc, DateTime toUtc)
        {
            var zone = Db.ZoneOf(dog);
            var firstDay = LocalDate(dog, fromUtc);
            return Blocks(dog.Id, fromUtc, toUtc)
                .GroupBy(b => (int) (TimeZoneInfo.ConvertTimeFromUtc(b.DataTime.ToDateTime(), zone).TimeOfDay.TotalMinutes / 10))
                .OrderBy(slot => slot.Key)
                .Select(slot => new ActivityBlock
                {
                    DogId = dog.Id,
                    DataTime = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(firstDay.AddMinutes(slot.Key * 10), DateTimeKind.Unspecified), zone).ToUtcTime(),
                    UpdateTime = slot.Max(b => b.UpdateTime.ToDateTime()).ToUtcTime(),
                    Effort = (byte) Math.Round(slot.Average(b => (double) b.Effort)),
                    Resting = (byte) Math.Round(slot.Average(b => (double) b.Resting)),
                    Walking = (byte) Math.Round(slot.Average(b => (double) b.Walking)),
                    Playing = (byte) Math.Round(slot.Average(b => (double) b.Playing)),
                    Running = (byte) Math.Round(slot.Average(b => (double) b.Running))
                }).ToList();
        }

        public static double TotalDistanceMetres(Dog dog) => Math.Round(Metres(dog, Steps(dog.Id, DateTime.MinValue, DateTime.MaxValue)), 1);

        public static bool HasData(Guid dogId) =>
            (Db.ActivityBlocks.TryGetValue(dogId, out var b) && b.Count > 0) || (Db.StepBlocks.TryGetValue(dogId, out var s) && s.Count > 0);

        public static string DayText(DateTime date, string locale) => date.ToString("dddd d MMMM", Culture(locale));

        public static CultureInfo Culture(string locale)
        {
            try
            {
                return string.IsNullOrEmpty(locale) ? CultureInfo.InvariantCulture : CultureInfo.GetCultureInfo(locale);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }

        /// <summary>
        /// 4-bit mini float: codes up to 4 are literal, above that (2 | low bit) shifted by (bits 1-3) - 1.
        /// </summary>
        private static int MiniFloat4(int code) => code <= 4 ? code : ((code & 1) | 2) << (((code & 14) >> 1) - 1);

        /// <summary>
        /// 8-bit mini float: high nibble value, low nibble shift; a shift above 0 adds an implicit 16 and shifts by one less.
        /// </summary>
        private static int MiniFloat8(byte code)
        {
            int value = code >> 4, shift = code & 15;
            if (shift > 0)
            {
                value |= 16;
                shift--;
            }

            return Math.Min(65535, value << shift);
        }
    }
}
