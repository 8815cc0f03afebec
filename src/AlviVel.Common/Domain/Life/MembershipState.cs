/*
 * Enum-like membership states, serialized through EnumLikeJsonConverter, each recording whether
 * points can be earned and redeemed.
 */
using AlviVel.Common.Enums;
using Newtonsoft.Json;

namespace AlviVel.Common.Domain.Life
{
    [JsonConverter(typeof(EnumLikeJsonConverter<MembershipState>))]
    public sealed class MembershipState : EnumLike<MembershipState>
    {
        MembershipState(bool canEarnPoints, bool canRedeemPoints)
        {
            CanEarnPoints = canEarnPoints;
            CanRedeemPoints = canRedeemPoints;
        }

        public bool CanEarnPoints { get; }
        public bool CanRedeemPoints { get; }

        /// <summary>
        /// Probationary and Active carry identical flags, so code that must tell them apart has to
        /// compare the instances, not the flags.
        /// </summary>
        public static readonly MembershipState Probationary = new(true, true);
        public static readonly MembershipState Active = new(true, true);
        public static readonly MembershipState Disabled = new(false, false);
    }

}
