/*
 * Flattens a points transaction occurrence into display values. The transaction time is converted
 * to local time in the given zone and kept as RangeComparer, which the month and day groups use to
 * place the item. The occurrence's own time becomes AwardTime, which orders items within a day.
 */
using System;
using AlviVel.Common.Domain.Life.PointsTransactions;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Mobile.Collections;

namespace AlviVel.Mobile.ViewModels.Points
{
    public class PointsTransactionViewModel : IGroupItemValue<LocalTime>
    {
        public PointsTransactionViewModel(Occurrence<PointsTransaction> pointsTransactionOccurrence, TimeZoneInfo timeZone)
        {
            var pointsTransaction = pointsTransactionOccurrence.Value;

            var transactionTime = pointsTransaction.TransactionTime;
            var localTime = transactionTime.ToLocalTime(timeZone);

            AwardTime = pointsTransactionOccurrence.Time;
            TransactionTime = transactionTime;
            RangeComparer = localTime;
            // An explicit cast turns the description into a string.
            Description = (string)pointsTransaction.Description;
            Points = pointsTransaction.Amount;
        }
        
        public int Points { get; }

        public string Description { get; }

        public UtcTime AwardTime { get; }
        
        public UtcTime TransactionTime { get; }
        
        public LocalTime RangeComparer { get; }
    }
}
