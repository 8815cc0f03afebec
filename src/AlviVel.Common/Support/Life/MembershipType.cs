using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Support.Life
{
    /// <summary>
    /// Defines the membership type for the current user.
    /// </summary>
    [TypeQualifierAlias("MembershipType")]
    public enum MembershipType
    {
        /// <summary>
        /// Stored under the MembershipType alias, so values must not be reordered.
        /// </summary>
        None,
        WebMembership,
        SubscriptionPlanMembership,
        InsuranceMembership,
    }
}
