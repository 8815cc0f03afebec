/*
 * Builds an ActivityMonth that carries a dog id, two timestamps, a date, a block count and two
 * goal-met counters. Chained With calls fill private fields, and Build passes all seven to the
 * ActivityMonth constructor in one call. Any field that is not set arrives as its type's default.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class ActivityMonthBuilder : IBuilder<ActivityMonth>
    {
        private Guid _dogId;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        private Date _date;
        private int _blockCount;
        private int _totalUserGoalsMet;
        /// <summary>
        /// Both goal counters are plain ints with no bound; the builder does not compare them with
        /// the number of days in _date's month or with _blockCount.
        /// </summary>
        private int _totalRecommendGoalsMet;

        public ActivityMonthBuilder WithDogId(Guid dogId)
        {
            _dogId = dogId;
            return this;
        }

        public ActivityMonthBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public ActivityMonthBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public ActivityMonthBuilder WithDate(Date date)
        {
            _date = date;
            return this;
        }

        public ActivityMonthBuilder WithBlockCount(int blockCount)
        {
            _blockCount = blockCount;
            return this;
        }

        public ActivityMonthBuilder WithTotalUserGoalsMet(int totalUserGoalsMet)
        {
            _totalUserGoalsMet = totalUserGoalsMet;
            return this;
        }

        public ActivityMonthBuilder WithTotalRecommendGoalsMet(int totalRecommendGoalsMet)
        {
            _totalRecommendGoalsMet = totalRecommendGoalsMet;
            return this;
        }

        public ActivityMonth Build()
        {
            // Three int arguments sit side by side, so their order must follow the ActivityMonth
            // constructor exactly. Swapping the two goal counters would compile and pass each
            // count to the other parameter.
            return new ActivityMonth(_dogId, _created, _modified, _date, _blockCount, _totalUserGoalsMet, _totalRecommendGoalsMet);
        }
    }
}
