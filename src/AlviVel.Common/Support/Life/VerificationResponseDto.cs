/*
 * Carries the transaction id of a verification response as a settable string.
 */
using NullGuard;

namespace AlviVel.Common.Support.Life
{
    public class VerificationResponseDto
    {
        public string TransactionId { get; set; }
    }
}
