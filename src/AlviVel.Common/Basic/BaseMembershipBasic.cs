/*
 * Holds a membership's dog id, benefactor id and email, and referral code on top of the base
 * fields. The serialisation constructor restores the base fields first, then these four by
 * property name. GetObjectData writes them under the same keys before the base class adds its
 * values.
 */
using System;
using System.Runtime.Serialization;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Shared.Extensions;

namespace AlviVel.Common.Basic
{
    public class BaseMembershipBasic : BasicObject
    {
        public BaseMembershipBasic()
        {
        }

        /// <summary>
        /// Unlike the sibling types, this constructor is public, so derived membership types can
        /// chain to it.
        /// </summary>
        public BaseMembershipBasic(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // This check runs only after the base constructor has already read from info.
            if (info == null) throw new ArgumentNullException(nameof(info));

            DogId = info.GetValue<Guid>(nameof(DogId));
            BenefactorEmail = info.GetValue<string>(nameof(BenefactorEmail));
            BenefactorId = info.GetValue<Guid>(nameof(BenefactorId));
            ReferralCode = info.GetValue<ReferralCode>(nameof(ReferralCode));
        }

        public virtual Guid DogId { get; set; }

        public virtual Guid BenefactorId { get; set; }
        public virtual string BenefactorEmail { get; set; }
        public virtual ReferralCode ReferralCode { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(DogId), DogId);
            info.AddValue(nameof(BenefactorEmail), BenefactorEmail);
            info.AddValue(nameof(BenefactorId), BenefactorId);
            info.AddValue(nameof(ReferralCode), ReferralCode);

            base.GetObjectData(info, context);
        }
    }
}
