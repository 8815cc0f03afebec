/*
 * Records where a line item's text comes from. Direct holds a key in the points resource file, and
 * GoalStreak holds a day count that LineItemRepository passes to its formatter. The repository's
 * switch handles only these two subtypes.
 */
namespace AlviVel.Common.Domain.Life.Tariffs
{
    internal class LineItemEntityResource
    {
        public sealed class Direct : LineItemEntityResource
        {
            public Direct(string resourceKey)
            {
                ResourceKey = resourceKey;
            }

            public string ResourceKey { get; }
        }

        public sealed class GoalStreak : LineItemEntityResource
        {
            public GoalStreak(int days)
            {
                Days = days;
            }

            public int Days { get; }
        }
    }
}
