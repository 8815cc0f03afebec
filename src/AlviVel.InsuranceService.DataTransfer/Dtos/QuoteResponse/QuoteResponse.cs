/*
 * Abstract root of quote outcomes; the protected constructor limits creation to subclasses.
 */
using Newtonsoft.Json;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public abstract class QuoteResponse
    {
        protected QuoteResponse()
        {
        }
    }
}
