/*
 * Drives the badge and points handlers with in-memory fakes and checks what they award. A fake day
 * accessor feeds activity days and counts its reads. One recorder captures awarded badges,
 * in-progress submissions and points transactions. A fixed clock at the start of a two-badge
 * distance sequence (500 m, then 5000 m) limits counting to that first day. Each test builds a
 * handler, either through Trigger or by hand, fires a trigger for a dog and then asserts on the
 * recorder. xUnit makes a new class instance for every test, so the recorder starts empty each
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Awards.Awards;
using AlviVel.Common.Awards.Awards.Services;
using AlviVel.Common.Awards.Awards.Strategies;
using AlviVel.Common.DataGeneration.Factories.Awards;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.DataGeneration.Factories.Legacy.Dto;
using AlviVel.Common.DataGeneration.Factories.Life;
using AlviVel.Common.DataGeneration.Factories.Logging;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Enums;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using Xunit;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using Points = AlviVel.Common.Domain.Life.Points;

namespace AlviVel.Tests.Common
{
    public class BadgeAwardingTests
    {
        /// <summary>
        /// Returns the same list on every call and counts the calls in Reads, which the AppStart
        /// test uses to show that no days were fetched.
        /// </summary>
        private class Days : IActivityDayDataAccessor
        {
            private readonly List<ActivityDay> _days;
            public int Reads;
            public Days(List<ActivityDay> days) => _days = days;
            public Task<List<ActivityDay>> GetActivityDays(Dog dog) { Reads++; return Task.FromResult(_days); }
        }

        /// <summary>
        /// One object stands in for all three sinks. The two Award overloads differ only by element
        /// type, so badges and points land in separate lists.
        /// </summary>
        private class Recorder : IBadgeAwarder, IBadgeInProgressSubmitter, IPointsAwarder
        {
            public readonly List<Badge> Awarded = new List<Badge>();
            public readonly List<BadgeInProgress> Submitted = new List<BadgeInProgress>();
            public readonly List<PointsTransaction> Points = new List<PointsTransaction>();
            public Task Award(Dog dog, ICollection<Badge> badges) { Awarded.AddRange(badges); return Task.CompletedTask; }
            public Task Submit(Dog dog, IEnumerable<BadgeInProgress> badges) { Submitted.AddRange(badges); return Task.CompletedTask; }
            public Task Award(Dog dog, ICollection<PointsTransaction> points) { Points.AddRange(points); return Task.CompletedTask; }
        }

        // A member since the given date, no points yet, and one tariff for whatever id is asked.
        private class Life : IAlviVelLifeRetrievalService, IMembershipProvider
        {
            private readonly Date _startedOn;
            private readonly Tariff _tariff;
            public Life(Date startedOn, Tariff tariff) { _startedOn = startedOn; _tariff = tariff; }
            public Task<Maybe<Points>> GetPoints(Guid dogId) => Task.FromResult(PointsFactory.WithSeries(Guid.Empty, new PointsSeries()).ToMaybe());
            public Task<Maybe<Tariff>> GetTariff(Guid tariffId) => Task.FromResult(_tariff.ToMaybe());
            /// <summary>
            /// Each call makes a membership with a fresh id that starts on the given date.
            /// </summary>
            public Task<Result<Maybe<Membership>>> GetMembership(Id<Dog> dog) =>
                Task.FromResult(Result.Success(new Membership(new Id<Membership>(Guid.NewGuid()), _startedOn, new MembershipOrigin.Unrecognised(), "").ToMaybe()));
        }

        /// <summary>
        /// A minimal trigger holding a type and the dogs it affects. The same dog may be passed
        /// more than once.
        /// </summary>
        private class DogsTrigger : ITrigger
        {
            public DogsTrigger(TriggerType triggerType, params Dog[] dogs) { TriggerType = triggerType; DogsAffected = dogs.ToList(); }
            public TriggerType TriggerType { get; }
            public List<Dog> DogsAffected { get; }
        }

        /// <summary>
        /// Builds a badge whose target is a distance in metres, wrapped in RuntimeTypedObject.
        /// Metres reads remaining progress back out with As&lt;Distance&gt;.
        /// </summary>
        private static Badge DistanceBadge(double metres) =>
            BadgeFactory.CreateBuilder().WithTarget(new RuntimeTypedObject(Distance.From(DistanceUnit.Metre, metres))).Build();

        private readonly Badge _halfKm = DistanceBadge(500);
        private readonly Badge _fiveKm = DistanceBadge(5000);
        private readonly Recorder _recorder = new Recorder();
        private readonly BadgeSequence _sequence;
        private readonly Date _today;

        public BadgeAwardingTests()
        {
            // Orders the 500 m badge before the 5000 m one under the total-distance strategy. The
            // tests expect submissions in that order.
            _sequence = BadgeSequenceFactory.WithStrategyType(ProgressStrategyType.TotalDistanceTravelled, new[] { _halfKm, _fiveKm }, true);
            // Takes the GMT-zone calendar date of ValidFrom, so activity days built with it fall
            // on the sequence's first valid day.
            _today = _sequence.ValidFrom.ToLocalTime(PlatformTime.GmtTimeZoneInfo).Date;
        }

        // The clock stands at the sequence's start, so only days dated today (London) count.
        private BadgesHandler Badges(Days accessor)
        {
            // The same accessor feeds both the strategy selector and the streak algorithm, so
            // Reads counts fetches made by either.
            var selector = new StrategySelector(TimeNowFactory.FixedTime(_sequence.ValidFrom), accessor,
                new IanaTimeZoneNameConverter(), new PlatformTime(), new GoalStreakAlgorithm(accessor));
            return new BadgesHandler(new[] { _sequence }, selector, _recorder, _recorder, TimeNowFactory.FixedTime(_sequence.ValidFrom));
        }

        /// <summary>
        /// Runs one trigger for a single dog against the given days. It hands back the accessor so
        /// tests can check Reads.
        /// </summary>
        private async Task<Days> Trigger(TriggerType trigger, params ActivityDay[] days)
        {
            var accessor = new Days(days.ToList());
            await Badges(accessor).HandleTriggerForDog(trigger, DogFactory.DogWithNoMonitor);
            return accessor;
        }

        /// <summary>
        /// Gives the distance still needed for a badge, in metres.
        /// </summary>
        private static double Metres(Progress progress) => progress.ValueRemaining.As<Distance>().In(DistanceUnit.Metre);

        [Fact]
        public async Task EnoughDistanceAwardsTheFirstBadgeAndSubmitsProgressTowardsTheNext()
        {
            await Trigger(TriggerType.EndOfDay, ActivityDayFactory.GoalMet(_today)); // 1000 m

            Assert.Equal(new[] { _halfKm }, _recorder.Awarded);
            // Both badges are submitted, the completed 500 m one first. The 5000 m one follows at
            // 1000 / 5000 = 0.2, with 5000 − 1000 = 4000 m left.
            Assert.Equal(2, _recorder.Submitted.Count);
            Assert.Equal(_halfKm, _recorder.Submitted[0].Badge);
            Assert.True(_recorder.Submitted[0].Progress.IsComplete);
            Assert.Equal(_fiveKm, _recorder.Submitted[1].Badge);
            Assert.False(_recorder.Submitted[1].Progress.IsComplete);
            Assert.Equal(0.2, _recorder.Submitted[1].Progress.ProportionalProgress, 6);
            Assert.Equal(4000, Metres(_recorder.Submitted[1].Progress), 6);
        }

        [Fact]
        public async Task TooLittleDistanceSinceTheSequenceStartedAwardsNothingButSubmitsProgress()
        {
            await Trigger(TriggerType.EndOfDay,
                ActivityDayFactory.GoalMet(_today.AddDays(-1)), // before the sequence was valid
                new ActivityDay { Date = _today, TotalDistance = 250 });

            // Only today's 250 m counts. That gives 250 / 500 = 0.5 with 500 − 250 = 250 m left,
            // which is short of the first badge, so nothing is awarded and the 5000 m badge is not
            // submitted.
            Assert.Empty(_recorder.Awarded);
            var inProgress = Assert.Single(_recorder.Submitted);
            Assert.Equal(_halfKm, inProgress.Badge);
            Assert.Equal(0.5, inProgress.Progress.ProportionalProgress, 6);
            Assert.Equal(250, Metres(inProgress.Progress), 6);
        }

        [Fact]
        public async Task ATriggerTheDistanceStrategyIgnoresTouchesNothing()
        {
            // The distance strategy does not handle AppStart. Zero Reads shows the days are never
            // fetched, and nothing is recorded.
            var accessor = await Trigger(TriggerType.AppStart, ActivityDayFactory.GoalMet(_today));

            Assert.Equal(0, accessor.Reads);
            Assert.Empty(_recorder.Awarded);
            Assert.Empty(_recorder.Submitted);
        }

        // The library's entry: the daily-goal points, then the distance badges, for each dog of the trigger.
        [Fact]
        public async Task AnEndOfDayTriggerAwardsPointsAndBadgesToEachDogItAffects()
        {
            // The points side and the badge side share one fixed clock, zone converter and
            // platform time, so both judge the same day.
            var clock = TimeNowFactory.FixedTime(_sequence.ValidFrom);
            var zones = new IanaTimeZoneNameConverter();
            var platform = new PlatformTime();
            var accessor = new Days(new List<ActivityDay> { ActivityDayFactory.GoalMet(_today) });
            // The tariff has one daily-activity-goal group valid from the sequence's start. Life
            // returns it for any tariff id, and its membership starts today.
            var life = new Life(_today, new Tariff(DefaultTariffFactory.AlviVelDefaultTariffId, new[]
            {
                new TariffGroup(new[] { TariffLineItemFactory.RandomId }, _sequence.ValidFrom, TariffGroupStrategy.DailyActivityGoal, true)
            }));
            var points = new PointsHandler(clock, platform, zones,
                new PointStrategySelector(platform, zones, clock, new GoalStreakAlgorithm(accessor), accessor, life, life),
                _recorder, LoggerFactory.NoOp, life, life);

            // The same dog is passed twice, so each side runs once per entry. That yields two
            // points transactions and the 500 m badge twice.
            await new AwardsHandler(points, Badges(accessor), LoggerFactory.NoOp)
                .HandleTrigger(new DogsTrigger(TriggerType.EndOfDay, DogFactory.DogWithNoMonitor, DogFactory.DogWithNoMonitor));

            Assert.Equal(2, _recorder.Points.Count);
            Assert.Equal(new[] { _halfKm, _halfKm }, _recorder.Awarded);
        }
    }
}
