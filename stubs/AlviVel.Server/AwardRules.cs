// Stand-in for the award service's rules: badges and activity points worked out by the shared award rules (AlviVel.Common.Awards.Awards,
// with AlviVel.Common's hard-coded badge sequences) from the activity the dog's monitor uploaded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards;
using AlviVel.Common.Awards.Awards;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Awards.Awards.Strategies;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Mapping;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using DomainDog = AlviVel.Common.Domain.Dog;
using LegacyDog = AlviVel.Common.Legacy.DTO.Dog;
using LegacyActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;

namespace AlviVel.Server
{
    /// <summary>
    /// Callers hold Db.Sync; every rule here completes synchronously over the in-memory activity.
    /// </summary>
    public static class AwardRules
    {
        /// <summary>When each badge was first awarded, per dog.</summary>
        private static readonly Dictionary<Guid, Dictionary<Guid, (Badge Badge, DateTime At)>> Awarded = new Dictionary<Guid, Dictionary<Guid, (Badge, DateTime)>>();

        /// <summary>The badges each dog is working towards, as last submitted.</summary>
        private static readonly Dictionary<Guid, List<BadgeInProgress>> InProgress = new Dictionary<Guid, List<BadgeInProgress>>();

        /// <summary>The default tariff's activity groups take effect from here (AlviVel.Common's DefaultTariffFactory).</summary>
        private static readonly UtcTime TariffValidFrom = new UtcTime(new Date(2019, 5, 11), TimeOfDay.Midday);

        private static readonly PlatformTime Time = new PlatformTime();
        private static readonly IanaTimeZoneNameConverter Zones = new IanaTimeZoneNameConverter();
        private static readonly CustomNewtonsoftSerialisation Serialisation = new CustomNewtonsoftSerialisation(new NewtonsoftJsonSerialiserShim());

        /// <summary>
        /// Runs the badge sequences' end-of-day rules over the dog's uploaded activity, keeping the badges awarded and
        /// those in progress.
        /// </summary>
        private static void Evaluate(LegacyDog dog)
        {
            var days = new UploadedDays(dog);
            var recorder = new Recorder();
            var selector = new StrategySelector(Time, days, Zones, Time, new GoalStreakAlgorithm(days));
            var handler = new BadgesHandler(HardCodedBadgeSequences.AllBadgeSequences(), selector, recorder, recorder, Time);
            handler.HandleTriggerForDog(TriggerType.EndOfDay, DomainDogOf(dog)).GetAwaiter().GetResult();

            if (!Awarded.TryGetValue(dog.Id, out var awarded)) Awarded[dog.Id] = awarded = new Dictionary<Guid, (Badge, DateTime)>();
            foreach (var badge in recorder.Awarded.Where(b => !awarded.ContainsKey(b.Id)))
            {
                var at = Settings.UtcNow;
                awarded[badge.Id] = (badge, at);
                // The award as the SDK's sync reads the dog's awarded badges (an occurrence of the badge).
                Db.Occurrences.Add(new OccurrenceEntry
                {
                    ParentId = dog.Id, ParentAlias = "Dog", PropertyName = "AwardedBadges", DataAlias = "Badge", Time = at, ActionTime = at,
                    Occurrence = Serialisation.SerialiseToToken(new Occurrence<Badge>(at.ToUtcTime(), badge))
                });
            }
            InProgress[dog.Id] = recorder.Submitted.Where(b => !b.Progress.IsComplete).ToList();
        }

        public static BadgePageDto BadgePage(LegacyDog dog)
        {
            Evaluate(dog);
            return new BadgePageDto
            {
                CompletedBadges = Awarded[dog.Id].Values.OrderBy(a => a.At).Select(a => new CompletedBadgeDto
                {
                    BadgeId = a.Badge.Id, Title = Title(a.Badge), Description = Description(a.Badge),
                    Animation = Animation(a.Badge, a.Badge.Animation.KeyFrames.End), DateCompleted = Activity.LocalDate(dog, a.At).ToDate()
                }).ToList(),
                InProgressBadges = InProgress[dog.Id].Select(b => new InProgressBadgeDto
                {
                    BadgeId = b.Badge.Id, Title = Title(b.Badge), Description = Description(b.Badge),
                    Animation = Animation(b.Badge, b.Badge.Animation.KeyFrames.ProgressEndFrame(b.Progress)),
                    ProportionalProgress = Math.Round(b.Progress.ProportionalProgress, 3), ProgressRemainingText = Remaining(b)
                }).ToList()
            };
        }

        /// <summary>
        /// Points a member's dog has earned from its activity by the default tariff's daily goal and goal streak rules.
        /// </summary>
        public static List<(string Key, string Description, DateTime At)> ActivityPoints(LegacyDog dog, MembershipEntry membership, int streakDays)
        {
            var days = new UploadedDays(dog);
            var members = new Members(membership);
            var domainDog = DomainDogOf(dog);
            var dailyGoal = new DailyGoalStrategy(Time, Time, Zones, null, days, TariffValidFrom, members);
            var streak = new PointActivityGoalStreakStrategy(Time, Time, Zones, null, TariffValidFrom, new GoalStreakAlgorithm(days), members);
            var points = new List<(string, string, DateTime)>();
            foreach (var result in dailyGoal.Calculate(domainDog, new Common.Typing.RuntimeTypedObject(1)).GetAwaiter().GetResult())
                points.Add(("goal:" + Day(dog, result), "Daily activity goal achieved", result.TransactionTime.Value.ToDateTime()));
            foreach (var result in streak.Calculate(domainDog, new Common.Typing.RuntimeTypedObject(streakDays)).GetAwaiter().GetResult())
                points.Add(("week:" + Day(dog, result), "Activity goal achieved seven days running", result.TransactionTime.Value.ToDateTime()));
            return points;
        }

        private static string Day(LegacyDog dog, PointResult result) =>
            Activity.LocalDate(dog, result.TransactionTime.Value.ToDateTime()).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>
        /// The rules take the domain dog; a dog whose settings were never changed counts them as set when it was made.
        /// </summary>
        private static DomainDog DomainDogOf(LegacyDog dog)
        {
            var copy = Newtonsoft.Json.JsonConvert.DeserializeObject<LegacyDog>(Json.Serialise(dog), Json.Settings);
            copy.LastSettingsChange ??= dog.CreatedAt;
            return new LegacyMapper(Time).ToDomainDog(copy);
        }

        private static string Title(Badge badge) =>
            badge.Text.TitleFormat == BadgeTitleFormat.DayCount
                ? $"{badge.Target.As<int>()} day streak"
                : Regex.Replace(badge.Text.InstanceResourceKeyBase.Select(k => k.ToString()).OrElse(badge.Text.SequenceResourceKeyBase.ToString()), "(?<=[a-z])(?=[A-Z])", " ");

        private static string Description(Badge badge) =>
            badge.Text.DescriptionFormat == BadgeDescriptionFormat.ActivityGoalStreak
                ? $"Meet the daily activity goal {badge.Target.As<int>()} days running"
                : $"Travel {Measure(badge.Target.As<Distance>())} in total";

        private static string Remaining(BadgeInProgress badge)
        {
            if (badge.Badge.Text.ProgressMessageFormat != ProgressMessageFormat.DaysToGo)
                return badge.Progress.ValueRemaining.Value is Distance distance ? Measure(distance) + " to go" : "";
            var days = badge.Progress.ValueRemaining.As<int>();
            return days == 1 ? "1 day to go" : $"{days} days to go";
        }

        private static string Measure(Distance distance) =>
            string.Format(CultureInfo.InvariantCulture, "{0:0.#} km", distance.In(DistanceUnit.Kilometre));

        private static BadgeAnimationDto Animation(Badge badge, int progressEnd)
        {
            var frames = badge.Animation.KeyFrames;
            var key = badge.Text.InstanceResourceKeyBase.Select(k => k.ToString()).OrElse(badge.Text.SequenceResourceKeyBase.ToString());
            return new BadgeAnimationDto
            {
                FileName = "badge_" + Regex.Replace(key, "(?<=[a-z])(?=[A-Z])", "_").ToLowerInvariant() + ".json",
                EndFrame = frames.End, BuildStart = frames.BuildStart, ProgressStart = frames.ProgressStart, ProgressEnd = progressEnd,
                SparkleStart = frames.SparkleStart
            };
        }

        /// <summary>The dog's activity days worked out from its uploads.</summary>
        private sealed class UploadedDays : IActivityDayDataAccessor
        {
            private readonly LegacyDog _dog;

            public UploadedDays(LegacyDog dog) => _dog = dog;

            public Task<List<LegacyActivityDay>> GetActivityDays(DomainDog dog) =>
                Task.FromResult(Activity.DaysWithData(_dog, DateTime.MinValue.Date, DateTime.MaxValue.Date));
        }

        private sealed class Recorder : IBadgeAwarder, IBadgeInProgressSubmitter
        {
            public readonly List<Badge> Awarded = new List<Badge>();
            public readonly List<BadgeInProgress> Submitted = new List<BadgeInProgress>();

            public Task Award(DomainDog dog, ICollection<Badge> badges)
            {
                Awarded.AddRange(badges);
                return Task.CompletedTask;
            }

            public Task Submit(DomainDog dog, IEnumerable<BadgeInProgress> badges)
            {
                Submitted.AddRange(badges);
                return Task.CompletedTask;
            }
        }

        private sealed class Members : IMembershipProvider
        {
            private readonly MembershipEntry _membership;

            public Members(MembershipEntry membership) => _membership = membership;

            public Task<Result<Maybe<Membership>>> GetMembership(Id<DomainDog> dog) =>
                Task.FromResult(Result.Success(new Membership(new Id<Membership>(_membership.Id), _membership.StartedAt.Date.ToDate(),
                    new MembershipOrigin.Unrecognised(), "").ToMaybe()));
        }
    }
}
