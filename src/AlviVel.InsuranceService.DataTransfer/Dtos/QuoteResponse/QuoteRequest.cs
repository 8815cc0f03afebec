/*
 * Asks for a quote of one product type starting on a given date, matching the parameters of
 * IQuoteRequestService.RequestQuote.
 */
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class QuoteRequest
    {
        public QuoteRequest(ProductType productType, Date startDate)
        {
            ProductType = productType;
            StartDate = startDate;
        }

        public ProductType ProductType { get; }
        public Date StartDate { get; }
    }
}
