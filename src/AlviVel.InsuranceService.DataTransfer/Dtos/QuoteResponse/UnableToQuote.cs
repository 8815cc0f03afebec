/*
 * Empty recognised quote outcome; the type alone carries the result.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class UnableToQuote : RecognisedQuoteResponse
    {
    }
}
