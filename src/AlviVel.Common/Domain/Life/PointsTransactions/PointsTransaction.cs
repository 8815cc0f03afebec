/*
 * An immutable record of points awarded to a membership for a line item over a time range.
 * Equality and hashing use only Amount, Range, TariffId, LineItem and TransactionTime, so two
 * records that differ only in membership, reason or IncludedInTotal compare equal. Description is
 * derived on read and left out of JSON.
 */
using System;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Maybe;
using AlviVel.Common.Time;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Domain.Life.Tariffs;
using Newtonsoft.Json;

namespace AlviVel.Common.Domain.Life.PointsTransactions
{
    [TypeQualifierAlias("PointsTransaction")]
    public class PointsTransaction : IEquatable<PointsTransaction>
    {
        public PointsTransaction(Guid membershipId,
            int amount,
            UtcTimeRange range,
            Guid tariffId,
            LineItem lineItem,
            bool includedInTotal,
            Maybe<NonEmptyString> reason,
            UtcTime transactionTime)
        {
            // Only the reference arguments are checked; the Guid arguments cannot be null, and
            // amount may be zero or negative.
            if (range == null)
                throw new ArgumentNullException(nameof(range));
            if (lineItem == null)
                throw new ArgumentNullException(nameof(lineItem));
            if (reason is null)
                throw new ArgumentNullException(nameof(reason));
            if (transactionTime is null)
                throw new ArgumentNullException(nameof(transactionTime));

            MembershipId = membershipId;
            Amount = amount;
            Range = range;
            TariffId = tariffId;
            LineItem = lineItem;
            IncludedInTotal = includedInTotal;
            Reason = reason;
            TransactionTime = transactionTime;
        }

        public bool IncludedInTotal { get; }

        public Guid MembershipId { get; }

        public int Amount { get; }

        public UtcTimeRange Range { get; }

        public Guid TariffId { get; }

        public LineItem LineItem { get; }

        public Maybe<NonEmptyString> Reason { get; }

        public UtcTime TransactionTime { get; }

        /// <summary>
        /// Appends ": reason" only when a reason is present, e.g. line item "Walk" with reason
        /// "Bonus" gives "Walk: Bonus", and with no reason just "Walk".
        /// </summary>
        [JsonIgnore]
        public NonEmptyString Description => new NonEmptyString(
            $"{this.LineItem.Description}" +
            $"{(Reason.HasValue ? $": {Reason.Value}" : string.Empty)}");

        #region Equality

        public bool Equals(PointsTransaction other)
        {
            if (other is null) return false;

            if (ReferenceEquals(this, other)) return true;

            // MembershipId, IncludedInTotal and Reason are left out, so changing this list means
            // changing GetHashCode to match.
            return this.Amount == other.Amount
                && this.Range.Equals(other.Range)
                && this.TariffId.Equals(other.TariffId)
                && this.LineItem.Equals(other.LineItem)
                && this.TransactionTime.Equals(other.TransactionTime);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj)) return true;

            // An exact type match is required, so an instance of a subclass never equals a plain
            // PointsTransaction here.
            if (obj.GetType() != GetType()) return false;

            return Equals((PointsTransaction)obj);
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing; each step multiplies by 397 and XORs the next
            // field, over the same fields Equals compares.
            unchecked
            {
                var hashCode = this.Amount;
                hashCode = (hashCode * 397) ^ Range.GetHashCode();
                hashCode = (hashCode * 397) ^ TariffId.GetHashCode();
                hashCode = (hashCode * 397) ^ LineItem.GetHashCode();
                hashCode = (hashCode * 397) ^ TransactionTime.GetHashCode();
                return hashCode;
            }
        }

        #endregion Equality
    }
}
