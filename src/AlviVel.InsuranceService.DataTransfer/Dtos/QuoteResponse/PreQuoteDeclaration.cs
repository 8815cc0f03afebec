/*
 * Holds only the UTC time at which the pre-quote declaration was agreed to.
 */
using AlviVel.Common.Time;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class PreQuoteDeclaration
    {
        public PreQuoteDeclaration(UtcTime agreedAt)
        {
            AgreedAt = agreedAt;
        }

        public UtcTime AgreedAt { get; }
    }
}
