/*
 * Binds the shared polymorphic converter to QuoteResponse with its recognised and unrecognised
 * types; it adds no code.
 */
using AlviVel.Common.Serialisation;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class QuoteResponseJsonConverter :
        SingleAssemblySourcePolymorphicJsonConverter<QuoteResponse, RecognisedQuoteResponse, UnrecognisedQuoteResponse>
    {
    }
}
