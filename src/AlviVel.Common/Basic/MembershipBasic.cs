/*
 * Holds a membership record and serialises it through the ISerializable pattern. The record has a
 * disabled mode, dog and benefactor ids, a shop transaction, a referral code and an optional next
 * payment date. GetObjectData writes each value under its property name, and the private
 * constructor reads them back under those same names; both hand the base fields to BasicObject.
 * The four reference-typed properties reject null when set and throw when read while unset. A new
 * instance must therefore have all four set before it is read or serialised.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Life;
using AlviVel.Common.Time;
using AlviVel.Maybe;

namespace AlviVel.Common.Basic
{
    [Serializable]
    [TypeQualifierAlias("MembershipBasic")]
    public class MembershipBasic : BasicObject
    {
        private WrappedEnum<MembershipDisabledMode> _disabledMode;
        private ShopTransaction _transaction;
        private ReferralCode _referralCode;
        /// <summary>
        /// An absent due date is expressed as an empty Maybe, never as null; the setter rejects
        /// null.
        /// </summary>
        private Maybe<Date> _nextPaymentDue;

        /// <summary>
        /// The guarded fields start as null here, so their getters throw InvalidOperationException
        /// until each is assigned.
        /// </summary>
        public MembershipBasic() : base()
        {
        }
        
        /// <summary>
        /// The runtime finds this constructor by reflection during deserialisation. Its keys must
        /// match those written in GetObjectData. Values are assigned through the property setters,
        /// so a stored null for any of the four guarded properties throws ArgumentNullException
        /// here.
        /// </summary>
        private MembershipBasic(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            DisabledMode = info.GetValue<WrappedEnum<MembershipDisabledMode>>(nameof(DisabledMode));
            BenefactorId = info.GetValue<Guid>(nameof(BenefactorId));
            DogId = info.GetValue<Guid>(nameof(DogId));
            Transaction = info.GetValue<ShopTransaction>(nameof(Transaction));
            ReferralCode = info.GetValue<ReferralCode>(nameof(ReferralCode));
            NextPaymentDue = info.GetValue<Maybe<Date>>(nameof(NextPaymentDue));
        }

        /// <summary>
        /// A wrapped enum rather than the bare enum, so it can be null-guarded like the other
        /// reference properties.
        /// </summary>
        public virtual WrappedEnum<MembershipDisabledMode> DisabledMode
        {
            get => _disabledMode ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.WrappedEnum`1<AlviVel.Common.Domain.Life.MembershipDisabledMode> AlviVel.Common.Basic.MembershipBasic::DisabledMode()' is null.");
            set
            {
                if (value == null) throw new ArgumentNullException(paramName: nameof(value), message: "[NullGuard] Cannot set the value of property 'AlviVel.Common.Support.WrappedEnum`1<AlviVel.Common.Domain.Life.MembershipDisabledMode> AlviVel.Common.Basic.MembershipBasic::DisabledMode()' to null.");
                _disabledMode = value;
            }
        }
        /// <summary>
        /// The two ids are value types without guards; if never set, they stay Guid.Empty and are
        /// serialised as such.
        /// </summary>
        public virtual Guid DogId { get; set; }
        public virtual Guid BenefactorId { get; set; }
        public virtual ShopTransaction Transaction
        {
            get => _transaction ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Support.Life.ShopTransaction AlviVel.Common.Basic.MembershipBasic::Transaction()' is null.");
            set
            {
                if (value == null) throw new ArgumentNullException(paramName: nameof(value), message: "[NullGuard] Cannot set the value of property 'AlviVel.Common.Support.Life.ShopTransaction AlviVel.Common.Basic.MembershipBasic::Transaction()' to null.");
                _transaction = value;
            }
        }
        public virtual ReferralCode ReferralCode
        {
            get => _referralCode ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Life.ReferralCode AlviVel.Common.Basic.MembershipBasic::ReferralCode()' is null.");
            set
            {
                if (value == null) throw new ArgumentNullException(paramName: nameof(value), message: "[NullGuard] Cannot set the value of property 'AlviVel.Common.Domain.Life.ReferralCode AlviVel.Common.Basic.MembershipBasic::ReferralCode()' to null.");
                _referralCode = value;
            }
        }
        public virtual Maybe<Date> NextPaymentDue
        {
            get => _nextPaymentDue ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Time.Date> AlviVel.Common.Basic.MembershipBasic::NextPaymentDue()' is null.");
            set
            {
                if (value == null) throw new ArgumentNullException(paramName: nameof(value), message: "[NullGuard] Cannot set the value of property 'AlviVel.Maybe.Maybe`1<AlviVel.Common.Time.Date> AlviVel.Common.Basic.MembershipBasic::NextPaymentDue()' to null.");
                _nextPaymentDue = value;
            }
        }

        /// <summary>
        /// Sealed, so subclasses cannot change what is written. Values are read through the
        /// getters, so serialising throws InvalidOperationException if any guarded property was
        /// never set. The base fields are added after this type's own values.
        /// </summary>
        public sealed override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(paramName: nameof(info), message: "[NullGuard] info is null.");
            info.AddValue(nameof(DisabledMode), DisabledMode);
            info.AddValue(nameof(BenefactorId), BenefactorId);
            info.AddValue(nameof(DogId), DogId);
            info.AddValue(nameof(Transaction), Transaction);
            info.AddValue(nameof(ReferralCode), ReferralCode);
            info.AddValue(nameof(NextPaymentDue), NextPaymentDue);

            base.GetObjectData(info, context);
        }
    }
}
