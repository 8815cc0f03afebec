/*
 * Serializable membership record that adds a disabled mode, a shop transaction and an optional
 * next payment date to BaseMembershipBasic. GetObjectData writes these values and the private
 * serialization constructor reads them back, under keys taken from the property names.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("MembershipBasic")]
    public class WebMembershipBasic : BaseMembershipBasic
    {
        public WebMembershipBasic() { }

        /// <summary>
        /// Reads by nameof keys, so renaming a property changes its key, and data written under the
        /// old name can no longer be read.
        /// </summary>
        private WebMembershipBasic(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            DisabledMode = info.GetValue<WrappedEnum<MembershipDisabledMode>>(nameof(DisabledMode));
            Transaction = info.GetValue<ShopTransaction>(nameof(Transaction));
            NextPaymentDue = info.GetValue<Maybe<Date>>(nameof(NextPaymentDue));
        }

        private WrappedEnum<MembershipDisabledMode> _disabledMode;
        public virtual WrappedEnum<MembershipDisabledMode> DisabledMode
        {
            get => _disabledMode;
            set => _disabledMode = value ?? throw new ArgumentNullException(nameof(value));
        }

        private ShopTransaction _shopTransaction;
        public virtual ShopTransaction Transaction
        {
            get => _shopTransaction;
            set => _shopTransaction = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// The setter rejects null, so a missing payment date is carried as
        /// Maybe&lt;Date&gt;.Nothing.
        /// </summary>
        private Maybe<Date> _nextPaymentDue;
        public virtual Maybe<Date> NextPaymentDue
        {
            get => _nextPaymentDue;
            set => _nextPaymentDue = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Sealed, so derived types cannot alter the written keys; base data is added after this
        /// class's three values.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(DisabledMode), DisabledMode);
            info.AddValue(nameof(Transaction), Transaction);
            info.AddValue(nameof(NextPaymentDue), NextPaymentDue);
            base.GetObjectData(info, context);
        }
    }
}
