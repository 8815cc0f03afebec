/*
 * Represents one purchased subscription as a domain object: the product, platform, payment and
 * payer ids, the purchase token, transaction id and order reference, a state and an expiration
 * date. Begin is the factory for a new purchase and always starts it in the Active state, while
 * the full constructor takes every value, including id and timestamps. Every reference-typed
 * property rejects null in both the constructor and its setter, while the Guid properties accept
 * any value, Guid.Empty included. The object stays mutable after creation, and nothing here checks
 * which state changes are allowed.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;

namespace AlviVel.Common.Domain.Life
{
    [TypeQualifierAlias("SubscriptionPlan")]
    public sealed class SubscriptionPlan : DomainObject
    {
        private SubscriptionPlanProduct _product;
        private SubscriptionPlanState _state;
        private Date _expirationDate;
        private string _purchaseToken;
        private string _transactionId;
        private string _orderReference;

        /// <summary>
        /// Takes every value explicitly, so an existing id and timestamps can be supplied; created
        /// and modified reach the base constructor before the null checks below run.
        /// </summary>
        public SubscriptionPlan(Guid id, [NotNull] Interfaces.Timestamp.ITraceableTimestamp created, [NotNull] Interfaces.Timestamp.ITraceableTimestamp modified, [NotNull] SubscriptionPlanProduct product, Guid platformTypeId, Guid paymentTypeId, Guid payerIdentifier, [NotNull] string purchaseToken, [NotNull] string transactionId, [NotNull] SubscriptionPlanState state, [NotNull] string orderReference, [NotNull]Date expirationDate) : base(id, created, modified)
        {
            if (created == null)
            {
                throw new ArgumentNullException(nameof(created));
            }

            if (modified == null)
            {
                throw new ArgumentNullException(nameof(modified));
            }

            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            if (purchaseToken == null)
            {
                throw new ArgumentNullException(nameof(purchaseToken));
            }

            if (transactionId == null)
            {
                throw new ArgumentNullException(nameof(transactionId));
            }
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }
            if (orderReference == null)
            {
                throw new ArgumentNullException(nameof(orderReference));
            }
            if (expirationDate == null)
            {
                throw new ArgumentNullException(nameof(expirationDate));
            }

            // Product and ExpirationDate are assigned through their setters, which repeat the null
            // check; the other values go straight into fields or auto-properties.
            Product = product;
            PlatformTypeId = platformTypeId;
            PaymentTypeId = paymentTypeId;
            PayerIdentifier = payerIdentifier;
            _state = state;
            ExpirationDate = expirationDate;
            _purchaseToken = purchaseToken;
            _transactionId = transactionId;
            _orderReference = orderReference;
        }

        /// <summary>
        /// Checks its own arguments and then delegates to the constructor; state is not a parameter
        /// because a new plan is always Active.
        /// </summary>
        [NotNull]
        public static SubscriptionPlan Begin(
            [NotNull] SubscriptionPlanProduct product, [NotNull] ITimeNow timeNow, Guid platformTypeId, Guid paymentTypeId, Guid payerIdentifier, [NotNull] string purchaseToken, [NotNull] string transactionId, [NotNull] string orderReference, [NotNull] Date expirationDate)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            if (timeNow == null)
            {
                throw new ArgumentNullException(nameof(timeNow));
            }

            if (purchaseToken == null)
            {
                throw new ArgumentNullException(nameof(purchaseToken));
            }

            if (transactionId == null)
            {
                throw new ArgumentNullException(nameof(transactionId));
            }
            if (orderReference == null)
            {
                throw new ArgumentNullException(nameof(orderReference));
            }
            if (expirationDate == null)
            {
                throw new ArgumentNullException(nameof(expirationDate));
            }
            // One timestamp serves as both created and modified, so a new plan shows no
            // modification yet; it is stamped as coming from the application component.
            var now = new TraceableTimestamp(ApplicationComponent.Application, timeNow.UtcNow);

            // A fresh random id is made on each call, so calling Begin twice for the same purchase
            // gives two distinct plans.
            return new SubscriptionPlan(
                Guid.NewGuid(),
                now,
                now,
                product,
                platformTypeId,
                paymentTypeId,
                payerIdentifier,
                purchaseToken,
                transactionId,
                SubscriptionPlanState.Active,
                orderReference,
                expirationDate
            );
        }

        [NotNull]
        public SubscriptionPlanProduct Product
        {
            get => _product;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _product = value;
            }
        }

        /// <summary>
        /// These three ids are unvalidated Guids; SubscriptionPlanMembership.Begin later treats
        /// PayerIdentifier as the benefactor's user id when it builds the referral code.
        /// </summary>
        public Guid PlatformTypeId { get; set; }

        public Guid PaymentTypeId { get; set; }

        public Guid PayerIdentifier { get; set; }


        /// <summary>
        /// Reassigning State replaces only this plan's reference; a membership already made from
        /// the plan keeps the state it was given.
        /// </summary>
        [NotNull]
        public SubscriptionPlanState State
        {
            get => _state;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _state = value;
            }
        }

        [NotNull]
        public Date ExpirationDate
        {
            get => _expirationDate;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _expirationDate = value;
            }
        }

        /// <summary>
        /// Purchase token, transaction id and order reference may be empty strings; only null is
        /// refused.
        /// </summary>
        [NotNull]
        public string PurchaseToken
        {
            get => _purchaseToken;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _purchaseToken = value;
            }
        }

        [NotNull]
        public string TransactionId
        {
            get => _transactionId;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _transactionId = value;
            }
        }

        [NotNull]
        public string OrderReference
        {
            get => _orderReference;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                _orderReference = value;
            }
        }
    }
}
