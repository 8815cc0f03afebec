using System;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Support.Life
{
    /// <summary>
    /// Encapsulates a completed transaction from a shop purchase or renewal.
    /// </summary>
    public class ShopTransaction
    {
        private readonly Date _completedOn;
        private readonly Maybe<Coupon> _coupon;
        private readonly ShopOrderDefinition _order;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="completedOn">Date the transaction was made.</param>
        /// <param name="coupon">Any optional coupon used for performing the transaction.</param>
        /// <param name="order">The original order definition for performing the transaction.</param>
        /// <exception cref="ArgumentNullException">Thrown when any of the arguments are null.</exception>
        /// <exception cref="InvalidOperationException">Thrown when a non-renewal based transaction does not have a coupon.</exception>
        public ShopTransaction(Date completedOn, Maybe<Coupon> coupon, ShopOrderDefinition order)
        {
            if (completedOn == null)
            {
                throw new ArgumentNullException(nameof(completedOn));
            }

            if (coupon == null)
            {
                throw new ArgumentNullException(nameof(coupon));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // A non-renewal order must come with a coupon. A renewal may omit it.
            if (!order.RequiresRenewal && !coupon.HasValue)
            {
                throw new InvalidOperationException("A coupon must be provided for a non renewal based product.");
            }

            _completedOn = completedOn;
            _coupon = coupon;
            _order = order;
        }

        /// <summary>
        /// Date the transaction was completed.
        /// </summary>
        public Date CompletedOn => _completedOn ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.Date AlviVel.Common.Support.Life.ShopTransaction::CompletedOn()' is null.");

        /// <summary>
        /// Any coupon used for performing the transaction.
        /// </summary>
        public Maybe<Coupon> Coupon => _coupon ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Domain.Life.Coupon> AlviVel.Common.Support.Life.ShopTransaction::Coupon()' is null.");

        /// <summary>
        /// The original order definition for performing the transaction.
        /// </summary>
        public ShopOrderDefinition Order => _order ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Life.ShopOrderDefinition AlviVel.Common.Support.Life.ShopTransaction::Order()' is null.");

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return obj is ShopTransaction transaction && Equals(transaction);
        }

        /// <summary>
        ///     Checks if the transaction provided is the same as this one.
        /// </summary>
        /// <param name="other">The transaction to check.</param>
        /// <returns>True if the transactions are equivalent.</returns>
        protected bool Equals(ShopTransaction other)
        {
            // Equality uses only the completion date and the coupon, not the order, so two
            // transactions for different orders can be equal.
            return Equals(CompletedOn, other.CompletedOn) &&
                   Equals(Coupon, other.Coupon);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses the same two fields as Equals, so it stays consistent with it. The
                // values are multiplied by 397 and combined with XOR, and unchecked allows the
                // overflow.
                return ((CompletedOn != null ? CompletedOn.GetHashCode() : 0) * 397) ^ (Coupon != null ? Coupon.GetHashCode() : 0);
            }
        }
    }
}
