/*
 * Turns a walk's activity totals into display strings in the user's preferred distance unit. From
 * fills them from a summary DTO, and Empty fills them with dash placeholders. Both paths pass
 * through the private single-argument constructor, which picks the unit label.
 */
using AlviVel.Common.UnitOfMeasure;

using __ = AlviVel.Mobile.UI.Resources.CommonResources;
using ActivityDuringWalk = AlviVel.Location.AppService.DataTransfer.Dtos.Walks.ActivityDuringWalk;

namespace AlviVel.Mobile.UI.ViewModels.Location.Walks.Models
{
    public class ActivityDuringWalkModel
    {
        private ActivityDuringWalkModel(DistanceUnit preferredDistanceUnit)
        {
            // Every unit other than Kilometre gets the plural miles label.
            DistanceUnit = preferredDistanceUnit.Equals(AlviVel.Common.UnitOfMeasure.DistanceUnit.Kilometre)
                ? __.Kilometre
                : __.MilePlural;
        }

        private ActivityDuringWalkModel(
            DistanceUnit preferredDistanceUnit,
            int kCal,
            int steps,
            Distance distance
        ) : this(preferredDistanceUnit)
        {
            KCal = kCal.ToString();
            Steps = steps.ToString();
            // The distance is truncated, not rounded, to one decimal. For example, 3.47 becomes
            // 34.7, truncates to 34, then 3.4, shown as "3.4". A value of 5.0 shows as "5" because
            // "0.#" drops a zero decimal.
            DistanceValue = (System.Math.Truncate(distance.In(preferredDistanceUnit) * 10) / 10).ToString("0.#");
        }

        public static ActivityDuringWalkModel Empty(DistanceUnit preferredDistanceUnit) =>
            new ActivityDuringWalkModel(preferredDistanceUnit)
            {
                KCal = "—",
                Steps = "—",
                DistanceValue = "—",
            };
        
        public static ActivityDuringWalkModel From(ActivityDuringWalk summary, DistanceUnit preferredDistanceUnit) =>
            new ActivityDuringWalkModel(
                    preferredDistanceUnit,
                    summary.TotalKCalBurned,
                    summary.TotalSteps,
                    summary.TotalDistance
            );

        /// <summary>
        /// Private setters let Empty's object initializer assign the dashes while code outside this
        /// class cannot.
        /// </summary>
        public string KCal { get; private set; }
        public string Steps { get; private set; }
        public string DistanceValue { get; private set; }
        public string DistanceUnit { get; }
    }
}
