/*
 * Represents a membership tied to an insurance policy by its id. It checks several constructor
 * arguments for null, reports Active at any time, and takes its first payment date from the
 * creation instant.
 */
using System;
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Timezone;
using AlviVel.Common.Time;

namespace AlviVel.Common.Domain.Life
{
    [TypeQualifierAlias("InsuranceMembership")]
    public sealed class InsuranceMembership : MembershipBase
    {
        public InsuranceMembership(Guid id, Guid dogId, Guid benefactorId, string benefactorEmail,
            ReferralCode referralCode, ITraceableTimestamp created, ITraceableTimestamp modified, Guid insurancePolicyId) :
            base(id, dogId, benefactorId, benefactorEmail, referralCode, created, modified)
        {
                        // These checks run only after the base constructor has already stored the
                        // values. A null argument still throws before the caller gets the object.
                        // benefactorEmail is not checked here.
                        if (referralCode == null)
                        {
                            throw new ArgumentNullException("referralCode", "[NullGuard] referralCode is null.");
                        }
			if (created == null)
			{
				throw new ArgumentNullException("created", "[NullGuard] created is null.");
			}
			if (modified == null)
			{
				throw new ArgumentNullException("modified", "[NullGuard] modified is null.");
			}

			InsurancePolicyId = insurancePolicyId;
        }

        public Guid InsurancePolicyId { get; }

        /// <summary>
        /// The time argument is only null-checked and never read. The state is Active at every
        /// instant, and Active can both earn and redeem points.
        /// </summary>
        public override MembershipState StateAt(UtcTime time)
        {
            if (time == null)
            {
                throw new ArgumentNullException("time", "[NullGuard] time is null.");
            }
            return MembershipState.Active ?? throw new System.InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Domain.Life.MembershipState AlviVel.Common.Domain.Life.InsuranceMembership::StateAt(AlviVel.Common.Time.UtcTime)' is null.");
        }

        public override Date FirstPaymentDate
        {
            get
            {
                // FindSystemTimeZoneById throws TimeZoneNotFoundException when the host has no
                // zone with this id. The result is the creation day in that zone. If the zone is
                // ahead of UTC, a creation shortly before UTC midnight gives the following date.
                var platformTimeZone = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneRepository.PlatformGmt.Value);
                return Created.At.ToLocalTime(platformTimeZone).Date ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Time.Date AlviVel.Common.Domain.Life.InsuranceMembership::FirstPaymentDate()' is null.");
            }
        }
    }
}
