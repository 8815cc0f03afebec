/*
 * Abstract base for memberships. On top of DomainObject's id and timestamps it stores a dog id,
 * the benefactor's id and email, and a referral code, and it leaves state-at-time and first
 * payment date to subclasses.
 */
using System;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.Life
{
    public abstract class MembershipBase : DomainObject
    {

        private readonly ReferralCode referralCode;

        /// <summary>
        /// Unlike the other members, DogId has a public setter, so it can change after
        /// construction.
        /// </summary>
        public Guid DogId { get; set; }
        public string BenefactorEmail { get; }
        public Guid BenefactorId { get; }
        /// <summary>
        /// The constructor stores the code without checking it, so reading this property throws
        /// InvalidOperationException when null was passed in.
        /// </summary>
        public ReferralCode ReferralCode => referralCode ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Domain.Life.ReferralCode AlviVel.Common.Domain.Life.MembershipBase::ReferralCode()' is null.");

        protected MembershipBase(Guid id, Guid dogId, 
            Guid benefactorId, string benefactorEmail, ReferralCode referralCode, ITraceableTimestamp created, ITraceableTimestamp modified) : base(id, created, modified)
        {
            DogId = dogId;
            BenefactorEmail = benefactorEmail;
            BenefactorId = benefactorId;
            this.referralCode = referralCode;
        }

        public abstract MembershipState StateAt(UtcTime time);

        public abstract Date FirstPaymentDate { get; }
    }
}
