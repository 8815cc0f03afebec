/*
 * Produces an ActivityDay that holds one day's totals for a dog: block count, minutes spent
 * resting, walking, running, playing and pottering, calories, weight, two goals, steps and
 * distance. Each With method overwrites one private field and returns this, so setters can be
 * chained in any order and the last call for a field wins. Build then passes all sixteen fields
 * positionally to the ActivityDay constructor. Nothing is validated here: zero, negative or
 * inconsistent totals go through as given. Any field that is not set arrives as its type's
 * default, such as 0, 0.0, Guid.Empty, or null for the interface-typed timestamps.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class ActivityDayBuilder : IBuilder<ActivityDay>
    {
        private Guid _dogId;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;
        /// <summary>
        /// The day the totals belong to; it is passed as the fourth constructor argument, after the
        /// two timestamps.
        /// </summary>
        private Date _dataTime;
        private int _blockCount;
        /// <summary>
        /// The five minute totals are stored independently, and the builder never checks their sum
        /// against anything, such as the 1440 minutes in a day.
        /// </summary>
        private int _totalRestingInMinutes;
        private int _totalWalkingInMinutes;
        private int _totalRunningInMinutes;
        private int _totalPlayingInMinutes;
        private int _totalPotteringInMinutes;
        private int _totalCalories;
        /// <summary>
        /// The only non-integer field; a weight such as 12.5 is passed on exactly as given.
        /// </summary>
        private double _dogWeightInKg;
        private int _userActivityGoalInMinutes;
        private int _recommendedActivityGoalInMinutes;
        private int _totalSteps;
        private int _totalDistanceInMetres;

        public ActivityDayBuilder WithDogId(Guid dogId)
        {
            _dogId = dogId;
            return this;
        }

        public ActivityDayBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public ActivityDayBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        public ActivityDayBuilder WithDataTime(Date dataTime)
        {
            _dataTime = dataTime;
            return this;
        }

        /// <summary>
        /// Example: WithBlockCount(3) followed later by WithBlockCount(5) leaves _blockCount at 5,
        /// because each call simply overwrites the field.
        /// </summary>
        public ActivityDayBuilder WithBlockCount(int blockCount)
        {
            _blockCount = blockCount;
            return this;
        }

        public ActivityDayBuilder WithTotalRestingInMinutes(int totalRestingInMinutes)
        {
            _totalRestingInMinutes = totalRestingInMinutes;
            return this;
        }

        public ActivityDayBuilder WithTotalWalkingInMinutes(int totalWalkingInMinutes)
        {
            _totalWalkingInMinutes = totalWalkingInMinutes;
            return this;
        }

        public ActivityDayBuilder WithTotalRunningInMinutes(int totalRunningInMinutes)
        {
            _totalRunningInMinutes = totalRunningInMinutes;
            return this;
        }

        public ActivityDayBuilder WithTotalPlayingInMinutes(int totalPlayingInMinutes)
        {
            _totalPlayingInMinutes = totalPlayingInMinutes;
            return this;
        }

        public ActivityDayBuilder WithTotalPotteringInMinutes(int totalPotteringInMinutes)
        {
            _totalPotteringInMinutes = totalPotteringInMinutes;
            return this;
        }

        public ActivityDayBuilder WithTotalCalories(int totalCalories)
        {
            _totalCalories = totalCalories;
            return this;
        }

        public ActivityDayBuilder WithDogWeightInKg(double dogWeightInKg)
        {
            _dogWeightInKg = dogWeightInKg;
            return this;
        }

        public ActivityDayBuilder WithUserActivityGoalInMinutes(int userActivityGoalInMinutes)
        {
            _userActivityGoalInMinutes = userActivityGoalInMinutes;
            return this;
        }

        public ActivityDayBuilder WithRecommendedActivityGoalInMinutes(int recommendedActivityGoalInMinutes)
        {
            _recommendedActivityGoalInMinutes = recommendedActivityGoalInMinutes;
            return this;
        }

        public ActivityDayBuilder WithTotalSteps(int totalSteps)
        {
            _totalSteps = totalSteps;
            return this;
        }

        public ActivityDayBuilder WithTotalDistanceInMetres(int totalDistanceInMetres)
        {
            _totalDistanceInMetres = totalDistanceInMetres;
            return this;
        }

        /// <summary>
        /// Arguments are matched to the ActivityDay constructor by position, and eleven of them are
        /// int. If two of them are swapped, for example walking and running minutes, the code still
        /// compiles but each value goes to the other parameter.
        /// </summary>
        public ActivityDay Build()
        {
            return new ActivityDay(
                _dogId, 
                _created, 
                _modified, 
                _dataTime, 
                _blockCount, 
                _totalRestingInMinutes,
                _totalWalkingInMinutes,
                _totalRunningInMinutes,
                _totalPlayingInMinutes,
                _totalPotteringInMinutes,
                _totalCalories,
                _dogWeightInKg,
                _userActivityGoalInMinutes,
                _recommendedActivityGoalInMinutes,
                _totalSteps, 
                _totalDistanceInMetres);
        }
    }
}
