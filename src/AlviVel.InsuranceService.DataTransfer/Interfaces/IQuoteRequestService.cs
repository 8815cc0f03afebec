/*
 * Contract for requesting quotes; both methods return the outcome paired with the dog's id.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Maybe;

namespace AlviVel.InsuranceService.DataTransfer.Interfaces
{
    public interface IQuoteRequestService
    {
        Task<DogQuoteResponse> RequestQuotePackage(Guid userId, Guid dogId, string locale);

        /// <summary>
        /// The start date is optional, and isPackage is false when omitted.
        /// </summary>
        Task<DogQuoteResponse> RequestQuote(Guid userId, Guid dogId, ProductType productType, Maybe<Date> maybeStartDate, string locale, bool isPackage = false);
    }
}
