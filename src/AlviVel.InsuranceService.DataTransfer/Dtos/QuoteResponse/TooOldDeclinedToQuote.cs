/*
 * Empty outcome; unlike DeclinedToQuote, it carries no product model.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class TooOldDeclinedToQuote : RecognisedQuoteResponse
    {
    }
}
