using System;
using AlviVel.Common.Extensions;

namespace AlviVel.Common.Support.Ranges
{
    /// <summary>
    ///     Midpoint helper extensions for ranges on integers.
    /// </summary>
    public static class NumericRangeExtensions
    {
        /// <summary>
        ///     Calculates the midpoint of a range.
        /// </summary>
        /// <param name="me">The range to evaluate.</param>
        /// <returns>The centre value of the range.</returns>
        public static double GetMidpoint(this Range<int> me)
        {
            if (me == null)
            {
                throw new ArgumentNullException(nameof(me));
            }

            // The sum is taken in int before scaling, so extreme bounds can overflow. For example,
            // the range 3 to 8 gives 5.5.
            return 0.5*(me.Minimum + me.Maximum);
        }
    }
}
