/*
 * Describes a subscription plan: its product, three Guid identifiers for platform, payment and
 * payer, its state and expiry date, plus string references for order, purchase token and
 * transaction. Values travel through SerializationInfo under their property names. The
 * deserializing constructor rebuilds the BasicObject part first and then reads this class's own
 * entries.
 */
using System;
using System.Runtime.Serialization; using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.NullGuard;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("SubscriptionPlanBasic")]
    public class SubscriptionPlanBasic : BasicObject
    {
        public SubscriptionPlanBasic() {}
        
        /// <summary>
        /// The six values GetObjectData writes (Product, the three Guid identifiers, State and
        /// ExpirationDate) are read back here under the same names, so renaming a property means
        /// changing the name on both sides. This constructor is public, so other code can build an
        /// instance straight from a SerializationInfo.
        /// </summary>
        public SubscriptionPlanBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Product = info.GetValue<SubscriptionPlanProduct>(nameof(Product));
            PlatformTypeId = info.GetValue<Guid>(nameof(PlatformTypeId));
            PaymentTypeId = info.GetValue<Guid>(nameof(PaymentTypeId));
            PayerIdentifier = info.GetValue<Guid>(nameof(PayerIdentifier));
            State = info.GetValue<SubscriptionPlanState>(nameof(State));
            ExpirationDate = info.GetValue<Date>(nameof(ExpirationDate));
            PurchaseToken = info.GetValue<string>(nameof(PurchaseToken));
            TransactionId = info.GetValue<string>(nameof(TransactionId));
            OrderReference = info.GetValue<string>(nameof(OrderReference));
        }

        

        [AllowNull]
        private SubscriptionPlanProduct product;

        public virtual SubscriptionPlanProduct Product
        {
            get => product;
            set => product = value;
        }

        /// <summary>
        /// These Guid properties are value types, so a new instance holds Guid.Empty in each until
        /// it is set.
        /// </summary>
        public virtual Guid PlatformTypeId { get; set; }
        public virtual Guid PaymentTypeId { get; set; }
        public virtual Guid PayerIdentifier { get; set; }

        [AllowNull]
        private SubscriptionPlanState state;

        public virtual SubscriptionPlanState State
        {
            get => state;
            set => state = value;
        }

        [AllowNull]
        private string orderReference;

        public virtual string OrderReference
        {
            get => orderReference;
            set => orderReference = value;
        }
        
        [AllowNull]
        private string purchaseToken;

        /// <summary>
        /// PurchaseToken and TransactionId are not virtual, unlike the other properties, so a
        /// subclass cannot override them.
        /// </summary>
        public string PurchaseToken
        {
            get => purchaseToken;
            set => purchaseToken = value;
        }

        [AllowNull]
        private string transactionId;

        public string TransactionId
        {
            get => transactionId;
            set => transactionId = value;
        }

        [AllowNull]
        private Date expirationDate;

        public virtual Date ExpirationDate
        {
            get => expirationDate;
            set => expirationDate = value;
        }

        /// <summary>
        /// Sealed. Its entries are added before base.GetObjectData runs, and a name the base also
        /// adds would make SerializationInfo throw on the duplicate.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(Product), Product);
            info.AddValue(nameof(PlatformTypeId), PlatformTypeId);
            info.AddValue(nameof(PaymentTypeId), PaymentTypeId);
            info.AddValue(nameof(PayerIdentifier), PayerIdentifier);
            info.AddValue(nameof(State), State);
            info.AddValue(nameof(ExpirationDate), ExpirationDate);

            base.GetObjectData(info, context);
        }
    }
}
