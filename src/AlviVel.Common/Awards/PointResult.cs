/*
 * Immutable result that holds a transaction time and the time range it belongs to, both exposed as
 * Maybe values.
 */
using AlviVel.Common.NullGuard;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards
{
    public class PointResult
    {
        private readonly Maybe<UtcTime> _transactionTime;
        private readonly Maybe<UtcTimeRange> _timeRange;

        /// <summary>
        /// The constructor is private, so Complete is the only way to create an instance, and both
        /// values are always supplied together.
        /// </summary>
        private PointResult(UtcTime transactionTime, UtcTimeRange timeRange)
        {
            _transactionTime = transactionTime.ToMaybe();
            _timeRange = timeRange.ToMaybe();
        }

        [NullGuard.NotNull, NotNullReturn]
        public static PointResult Complete([NotNull] UtcTime transactionTime, [NotNull] UtcTimeRange timeRange)
        {
            return new PointResult(transactionTime, timeRange);
        }

        public Maybe<UtcTime> TransactionTime => _transactionTime;

        public Maybe<UtcTimeRange> TimeRange => _timeRange;
    }
}
