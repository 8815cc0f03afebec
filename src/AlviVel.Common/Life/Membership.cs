/*
 * Immutable membership record. All four constructor arguments are required and rejected when null,
 * including the referral code.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using AlviVel.Common.Identification;
using AlviVel.Common.Time;

namespace AlviVel.Common.Life
{
    public class Membership
    {
        private readonly Id<Membership> _id;
        private readonly Date _startedOn;
        private readonly string _referralCode;
        private readonly MembershipOrigin _origin;

        public Membership(Id<Membership> id, Date startedOn, MembershipOrigin origin, string referralCode)
        {
            _id = id ?? throw new ArgumentNullException(nameof(id));
            _startedOn = startedOn ?? throw new ArgumentNullException(nameof(startedOn));
            _origin = origin ?? throw new ArgumentNullException(nameof(origin));
            _referralCode = referralCode ?? throw new ArgumentNullException(nameof(referralCode));
        }

        public Id<Membership> Id => _id;
        public Date StartedOn => _startedOn;
        public string ReferralCode => _referralCode;
        /// <summary>
        /// Selects MembershipOriginJsonConverter for this property, so the concrete origin subtype
        /// is named through that converter's type table.
        /// </summary>
        [JsonConverter(typeof(MembershipOriginJsonConverter))]
        public MembershipOrigin Origin => _origin;
    }
}
