using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Awards.Awards;
using AlviVel.Common.Awards.Awards.Strategies;
using AlviVel.Common.DataGeneration.Factories.Awards;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.DataGeneration.Factories.Legacy.Dto;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Enums;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.Typing;
using AlviVel.Common.UnitOfMeasure;
using Xunit;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;

namespace AlviVel.Tests.Common
{
    public class BadgeAwardingTests
    {
        private class Days : IActivityDayDataAccessor
        {
            private readonly List<ActivityDay> _days;
            public int Reads;
            public Days(List<ActivityDay> days) => _days = days;
            public Task<List<ActivityDay>> GetActivityDays(Dog dog) { Reads++; return Task.FromResult(_days); }
        }

        private class Recorder : IBadgeAwarder, IBadgeInProgressSubmitter
        {
            public readonly List<Badge> Awarded = new List<Badge>();
            public readonly List<BadgeInProgress> Submitted = new List<BadgeInProgress>();
            public Task Award(Dog dog, ICollection<Badge> badges) { Awarded.AddRange(badges); return Task.CompletedTask; }
            public Task Submit(Dog dog, IEnumerable<BadgeInProgress> badges) { Submitted.AddRange(badges); return Task.CompletedTask; }
        }

        private static Badge DistanceBadge(double metres) =>
            BadgeFactory.CreateBuilder().WithTarget(new RuntimeTypedObject(Distance.From(DistanceUnit.Metre, metres))).Build();

        private readonly Badge _halfKm = DistanceBadge(500);
        private readonly Badge _fiveKm = DistanceBadge(5000);
        private readonly Recorder _recorder = new Recorder();
        private readonly BadgeSequence _sequence;
        private readonly Date _today;

        public BadgeAwardingTests()
        {
            _sequence = BadgeSequenceFactory.WithStrategyType(ProgressStrategyType.TotalDistanceTravelled, new[] { _halfKm, _fiveKm }, true);
            _today = _sequence.ValidFrom.ToLocalTime(PlatformTime.GmtTimeZoneInfo).Date;
        }

        // The clock stands at the sequence's start, so only days dated today (London) count.
        private async Task<Days> Trigger(TriggerType trigger, params ActivityDay[] days)
        {
            var accessor = new Days(days.ToList());
            var selector = new StrategySelector(TimeNowFactory.FixedTime(_sequence.ValidFrom), accessor,
                new IanaTimeZoneNameConverter(), new PlatformTime(), new GoalStreakAlgorithm(accessor));
            var handler = new BadgesHandler(new[] { _sequence }, selector, _recorder, _recorder, TimeNowFactory.FixedTime(_sequence.ValidFrom));
            await handler.HandleTriggerForDog(trigger, DogFactory.DogWithNoMonitor);
            return accessor;
        }

        private static double Metres(Progress progress) => progress.ValueRemaining.As<Distance>().In(DistanceUnit.Metre);

        [Fact]
        public async Task EnoughDistanceAwardsTheFirstBadgeAndSubmitsProgressTowardsTheNext()
        {
            await Trigger(TriggerType.EndOfDay, ActivityDayFactory.GoalMet(_today)); // 1000 m

            Assert.Equal(new[] { _halfKm }, _recorder.Awarded);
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

            Assert.Empty(_recorder.Awarded);
            var inProgress = Assert.Single(_recorder.Submitted);
            Assert.Equal(_halfKm, inProgress.Badge);
            Assert.Equal(0.5, inProgress.Progress.ProportionalProgress, 6);
            Assert.Equal(250, Metres(inProgress.Progress), 6);
        }

        [Fact]
        public async Task ATriggerTheDistanceStrategyIgnoresTouchesNothing()
        {
            var accessor = await Trigger(TriggerType.AppStart, ActivityDayFactory.GoalMet(_today));

            Assert.Equal(0, accessor.Reads);
            Assert.Empty(_recorder.Awarded);
            Assert.Empty(_recorder.Submitted);
        }
    }
}
