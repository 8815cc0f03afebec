/*
 * Abstract layer above the known quote outcomes, such as SuccessfulQuote.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public abstract class RecognisedQuoteResponse : QuoteResponse
    {
        protected RecognisedQuoteResponse()
        {
        }
    }
}
