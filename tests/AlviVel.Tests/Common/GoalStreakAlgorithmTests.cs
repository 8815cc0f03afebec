/*
 * Checks goal streaks built from a pattern string. Streaks turns each character into one
 * consecutive day from Start and feeds them through an in-memory accessor. It then asks
 * GoalStreakAlgorithm for the streaks over the pattern's span. The tests assert the number of
 * streaks, whether each is still active and its length in days.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Awards;
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;
using Xunit;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;

namespace AlviVel.Tests.Common
{
    public class GoalStreakAlgorithmTests
    {
        private class Days : IActivityDayDataAccessor
        {
            private readonly List<ActivityDay> _days;
            public Days(List<ActivityDay> days) => _days = days;
            public Task<List<ActivityDay>> GetActivityDays(Dog dog) => Task.FromResult(_days);
        }

        private static readonly Date Start = new Date(2021, 3, 1);

        // One day a character: 'y' goal met, 'n' missed, '.' no data.
        private static Task<IGoalStreaks> Streaks(string pattern)
        {
            // A met day walks 60 minutes against a 60-minute goal, and a missed one walks 10. '.'
            // days are dropped, so the algorithm sees gaps rather than zero-minute days.
            var days = pattern.Select((c, i) => c == '.' ? null : new ActivityDay
            {
                Date = Start.AddDays(i), UserGoal = 60, TotalWalkMinutes = c == 'y' ? 60 : 10, TotalRestMinutes = 1400
            }).Where(d => d != null).ToList();
            // The range runs from Start to Start plus the pattern length, one day past the last
            // character.
            return new GoalStreakAlgorithm(new Days(days)).GoalStreaks(DogFactory.DogWithNoMonitor, Start, Start.AddDays(pattern.Length));
        }

        [Fact]
        public async Task SevenMetDaysEarnACheatDaySoOneMissDoesNotEndTheStreak()
        {
            // Ten days with nine met should make one active streak of 9. The miss after seven met
            // days is absorbed and is not counted as a day.
            var streak = Assert.Single((await Streaks("yyyyyyynyy")).All);

            Assert.True(streak.StillActive);
            Assert.Equal(9, streak.NumberOfDays);
        }

        [Fact]
        public async Task AMissBeforeTheFirstCheatDayIsEarnedEndsTheStreak()
        {
            // Only three met days come before the gap, so the gap breaks the streak. The result is
            // an ended streak of 3, then a new active one.
            var streaks = (await Streaks("yyy.yy")).All;

            Assert.Equal(2, streaks.Count);
            Assert.False(streaks[0].StillActive);
            Assert.Equal(3, streaks[0].NumberOfDays);
            Assert.True(streaks[1].StillActive);
        }

        [Fact]
        public async Task DaysWithoutActivityUpToTheCutoffEndTheStreak()
        {
            // The four trailing no-data days run to the end of the range and close the streak of
            // 3.
            var streak = Assert.Single((await Streaks("yyy....")).All);

            Assert.False(streak.StillActive);
            Assert.Equal(3, streak.NumberOfDays);
        }
    }
}
