/*
 * Lists the states a membership can be disabled in, serialised under a fixed alias.
 */
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.Domain.Life
{
    /// <summary>
    /// Serialised under the alias "MembershipDisabledMode".
    /// </summary>
    [TypeQualifierAlias("MembershipDisabledMode")]
    public enum MembershipDisabledMode
    {
        Normal,
        Terminated,
        EarlyCancellation,
        TerminatedProbation,
        TerminatedFull,
        CancelledInProbation,
        CancelledOutOfProbation,
        /// <summary>
        /// None and Enabled equal Normal, value 0, so the three cannot be told apart once stored.
        /// </summary>
        None = Normal,
        Enabled = Normal
    }
}
