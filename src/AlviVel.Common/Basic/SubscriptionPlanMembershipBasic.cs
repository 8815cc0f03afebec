/*
 * Extends BaseMembershipBasic with a subscription plan Guid, a plan state Guid, an expiry date, a
 * transaction id, a platform Guid and an order reference. The deserializing constructor lets the
 * base class restore its part first. It then reads the six entries that GetObjectData writes under
 * matching property names, so the two lists must be changed together.
 */
using System;
using System.Runtime.Serialization; using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Time;
using AlviVel.NullGuard;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("SubscriptionPlanMembershipBasic")]
    public class SubscriptionPlanMembershipBasic : BaseMembershipBasic
    {
        public SubscriptionPlanMembershipBasic() {}

        public SubscriptionPlanMembershipBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubscriptionPlanId = info.GetValue<Guid>(nameof(SubscriptionPlanId));
            SubscriptionPlanStateId = info.GetValue<Guid>(nameof(SubscriptionPlanStateId));
            ExpirationDate = info.GetValue<Date>(nameof(ExpirationDate));
            TransactionId = info.GetValue<string>(nameof(TransactionId));
            PlatformTypeId = info.GetValue<Guid>(nameof(PlatformTypeId));
            OrderReference = info.GetValue<string>(nameof(OrderReference));
        }

        [AllowNull]
        private string orderReference;

        public virtual string OrderReference
        {
            get => orderReference;
            set => orderReference = value;
        }

        public virtual Guid PlatformTypeId { get; set; }

        [AllowNull]
        private string transactionId;

        public virtual string TransactionId
        {
            get => transactionId;
            set => transactionId = value;
        }

        /// <summary>
        /// These are plain Guid values rather than object references, so only the identifiers are
        /// stored and serialized. A new instance holds Guid.Empty in both until they are set.
        /// </summary>
        public virtual Guid SubscriptionPlanId { get; set; }
        public virtual Guid SubscriptionPlanStateId { get; set; }

        [AllowNull]
        private Date expirationDate;

        public virtual Date ExpirationDate
        {
            get => expirationDate;
            set => expirationDate = value;
        }

        /// <summary>
        /// Sealed. Its own six entries are added before base.GetObjectData runs, and a name the
        /// base class also adds would make SerializationInfo throw on the duplicate.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(SubscriptionPlanId), SubscriptionPlanId);
            info.AddValue(nameof(SubscriptionPlanStateId), SubscriptionPlanStateId);
            info.AddValue(nameof(ExpirationDate), ExpirationDate);
            info.AddValue(nameof(TransactionId), TransactionId);
            info.AddValue(nameof(PlatformTypeId), PlatformTypeId);
            info.AddValue(nameof(OrderReference), OrderReference);

            base.GetObjectData(info, context);
        }
    }
}
