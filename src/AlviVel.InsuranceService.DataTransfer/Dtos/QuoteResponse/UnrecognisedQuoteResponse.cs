/*
 * Empty quote outcome given to the converter as its unrecognised type.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class UnrecognisedQuoteResponse : QuoteResponse
    {
    }
}
