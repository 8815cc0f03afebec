using System;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.Support.Ranges
{
    /// <summary>
    ///     Range on <see cref="UtcTime" /> values.
    /// </summary>
    [TypeQualifierAlias("UtcTimeRange")]
    public class UtcTimeRange : Range<UtcTime>
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="minimum">The lower bound of the range.</param>
        /// <param name="maximum">The upper bound of the range.</param>
        /// <exception cref="ArgumentNullException">Thrown when either range bounds are null.</exception>
        public UtcTimeRange(UtcTime minimum, UtcTime maximum) : base(minimum, maximum)
        {
            // These checks run only after the base constructor has already rejected nulls, so that
            // constructor's exception is the one thrown.
            if (minimum == null)
            {
                throw new ArgumentNullException(nameof(minimum));
            }
            
            if (maximum == null)
            {
                throw new ArgumentNullException(nameof(maximum));
            }
        }
    }
}
