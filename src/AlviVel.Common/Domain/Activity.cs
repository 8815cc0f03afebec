/*
 * Immutable domain records for dog activity reporting, each built on DomainObject, which receives
 * an id and the created and modified timestamps. Activity wraps an optional ActivityBlock and adds
 * value equality on top of the base class's equality. ActivityDay holds one day's minute totals
 * per activity, calories, steps, distance, weight and goals, and derives from them whether each
 * goal was met. ActivityMonth holds a month's block count and counts of goals met.
 */
using System;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain
{
    /// <summary>
    /// A very basic block of activity data saved for reporting
    /// </summary>
    [TypeQualifierAlias("Activity")]
    public class Activity: DomainObject, IEquatable<Activity>
    {
        private readonly Maybe<ActivityBlock> _activityBlock;

        /// <summary>
        /// The base constructor runs before this body, so created and modified reach DomainObject
        /// before they are tested for null here.
        /// </summary>
        public Activity(Guid id, Maybe<ActivityBlock> activityBlock, ITraceableTimestamp created, ITraceableTimestamp modified) : base(id, created, modified)
        {
            // Rejects a null reference; an empty Maybe passes and stands for an activity without a
            // block.
            if (activityBlock == null) throw new ArgumentNullException(nameof(activityBlock));
            if (created == null) throw new ArgumentNullException(nameof(created));
            if (modified == null) throw new ArgumentNullException(nameof(modified));
            _activityBlock = activityBlock;
        }

        public Maybe<ActivityBlock> ActivityBlock => _activityBlock;

        /// <summary>
        /// Two-argument Equals here resolves to the static object.Equals, which handles a null on
        /// either side; both the base equality and block equality must hold.
        /// </summary>
        public bool Equals(Activity other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return base.Equals(other) && Equals(ActivityBlock, other.ActivityBlock);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a subclass instance never equals a plain
            // Activity even with identical data.
            if (obj.GetType() != GetType()) return false;
            return Equals((Activity) obj);
        }

        /// <summary>
        /// Mixes the base hash with the block hash; unchecked lets the multiply by 397 wrap on
        /// overflow instead of throwing, and a null block contributes 0.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (base.GetHashCode() * 397) ^ (ActivityBlock != null ? ActivityBlock.GetHashCode() : 0);
            }
        }
    }

    /// <summary>
    /// One dog's activity totals for a single day.
    /// </summary>
    public sealed class ActivityDay : DomainObject
    {
        /// <summary>
        /// dogId fills both the base id and DogId, so the record's id is the dog's id.
        /// </summary>
        public ActivityDay(
            Guid dogId, 
            ITraceableTimestamp created, 
            ITraceableTimestamp modified,
            Date dataTime,
            int blockCount, 
            int totalRestingInMinutes, 
            int totalWalkingInMinutes, 
            int totalRunningInMinutes, 
            int totalPlayingInMinutes, 
            int totalPotteringInMinutes, 
            int totalCalories, 
            double dogWeightInKg,
            int userActivityGoalInMinutes, 
            int recommendedActivityGoalInMinutes,
            int totalSteps,
            int totalDistanceInMetres
            ) : base(dogId, created, modified)
        {
            if (created == null) throw new ArgumentNullException(nameof(created));
            if (modified == null) throw new ArgumentNullException(nameof(modified));
            if (dataTime == null) throw new ArgumentNullException(nameof(dataTime));

            DogId = dogId;
            _dataTime = dataTime;
            _date = dataTime;
            BlockCount = blockCount;
            TotalRestingInMinutes = totalRestingInMinutes;
            TotalWalkingInMinutes = totalWalkingInMinutes;
            TotalRunningInMinutes = totalRunningInMinutes;
            TotalPlayingInMinutes = totalPlayingInMinutes;
            TotalPotteringInMinutes = totalPotteringInMinutes;
            TotalCalories = totalCalories;
            DogWeightInKg = dogWeightInKg;
            UserActivityGoalInMinutes = userActivityGoalInMinutes;
            RecommendedActivityGoalInMinutes = recommendedActivityGoalInMinutes;
            TotalSteps = totalSteps;
            TotalDistanceInMetres = totalDistanceInMetres;
        }

        private readonly Date _dataTime;
        public int         BlockCount { get; }
        public Guid        DogId { get; }
        public Date        DataTime => _dataTime;
        /// <summary>
        /// Date holds the same day as DataTime, the day passed to the constructor.
        /// </summary>
        private readonly Date _date;
        public Date        Date => _date;
        public int         TotalRestingInMinutes { get; }
        public int         TotalWalkingInMinutes { get; }
        public int         TotalRunningInMinutes { get; }
        public int         TotalPlayingInMinutes { get; }
        public int         TotalPotteringInMinutes { get; }
        /// <summary>
        /// Total calories burned in a day
        /// </summary>
        public int    TotalCalories { get; }
        /// <summary>
        /// Dog Weight
        /// </summary>
        public double DogWeightInKg { get; }
        public int    UserActivityGoalInMinutes { get; }
        public int    RecommendedActivityGoalInMinutes { get; }
        public int    TotalSteps { get; }
        /// <summary>
        /// Stored as double while the constructor takes an int, so values are always whole metres.
        /// </summary>
        public double TotalDistanceInMetres { get; }

        /// <summary>
        /// Counts walking, running and playing minutes only; resting and pottering are left out.
        /// Example: 30 walking, 10 running and 5 playing give 45.
        /// </summary>
        public int  Activeness             => TotalWalkingInMinutes + TotalRunningInMinutes + TotalPlayingInMinutes;
        /// <summary>
        /// Inclusive test: 45 active minutes against a recommended goal of 45 is true, against 46
        /// false.
        /// </summary>
        public bool RecommendedGoalAchieved => Activeness >= RecommendedActivityGoalInMinutes;
        /// <summary>
        /// Same inclusive test against the user's own goal, which may differ from the recommended
        /// one.
        /// </summary>
        public bool UserGoalAchieved        => Activeness >= UserActivityGoalInMinutes;
    }

    /// <summary>
    /// A month's summary for one dog: its date, a block count and counts of user and recommended
    /// goals met.
    /// </summary>
    public sealed class ActivityMonth : DomainObject
    {
        /// <summary>
        /// As with ActivityDay, dogId fills both the base id and DogId; the counts are stored
        /// without range checks.
        /// </summary>
        public ActivityMonth(Guid dogId, ITraceableTimestamp created, ITraceableTimestamp modified, Date date, int blockCount, int totalUserGoalsMet, int totalRecommendGoalsMet) : base(dogId, created, modified)
        {
            if (created == null) throw new ArgumentNullException(nameof(created));
            if (modified == null) throw new ArgumentNullException(nameof(modified));
            if (date == null) throw new ArgumentNullException(nameof(date));
            
            DogId = dogId;
            _date = date;
            BlockCount = blockCount;
            TotalUserGoalsMet = totalUserGoalsMet;
            TotalRecommendedGoalsMet = totalRecommendGoalsMet;
        }
        private readonly Date _date;

        public int    BlockCount { get; }
        public Guid   DogId { get; }
        public Date   Date => _date;
        public int    TotalUserGoalsMet { get; }
        public int    TotalRecommendedGoalsMet { get; }
    }
}
