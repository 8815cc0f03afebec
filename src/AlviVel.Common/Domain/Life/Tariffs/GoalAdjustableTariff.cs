/*
 * Wraps a tariff and scales the points of items in goal-adjustable groups by how far the activity
 * goal override sits below the recommended goal. The constructor collects the affected items once,
 * and GetAdjustedPoints checks membership before applying that proportion. Items outside those
 * groups keep their fixed points.
 */
using System;
using System.Linq;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public sealed class GoalAdjustableTariff : TariffDecorator
    {
        private readonly System.Collections.Generic.List<TariffLineItem> _goalSensitiveItems;

        public GoalAdjustableTariff(Tariff tariff) : base(tariff)
        {
            if (tariff == null) throw new ArgumentNullException(nameof(tariff));
            // This snapshot is taken only at construction, so the set of adjusted items is fixed
            // for the life of this instance.
            _goalSensitiveItems = Group
                .Where(group => group.GoalAdjustable)
                .SelectMany(group => group)
                .ToList();
        }

        public int GetAdjustedPoints(TariffLineItem lineItem, ActivityGoal goal, Date date)
        {
            if (lineItem == null) throw new ArgumentNullException(nameof(lineItem));
            if (goal == null) throw new ArgumentNullException(nameof(goal));
            if (date == null) throw new ArgumentNullException(nameof(date));

            if (!NeedsAdjusting(lineItem)) return lineItem.Points;

            // Math.Round uses to-even midpoint rounding by default: 25 points at a proportion of
            // 0.5 gives 12.5, which rounds to 12.
            return (int) Math.Round(lineItem.Points * GetGoalProportion(goal, date));
        }

        private bool NeedsAdjusting(TariffLineItem lineItem) => _goalSensitiveItems.Contains(lineItem);

        private static double GetGoalProportion(ActivityGoal goal, Date date)
        {
            int recommended = goal.GetRecommendedOn(date);
            return goal.Overridden.SelectOrElse(
                overridden =>
                {
                    // The division is done in double, so a recommended value of zero does not
                    // throw. Example: recommended 100 and overridden 50 give 0.5, so 20 points
                    // become 10. Overridden 150 gives 1.5, which is capped to 1, so raising the
                    // goal never adds points.
                    double proportion = (double) overridden / recommended;
                    return proportion > 1 ? 1 : proportion;
                },
                () => 1.0
            );
        }
    }
}
