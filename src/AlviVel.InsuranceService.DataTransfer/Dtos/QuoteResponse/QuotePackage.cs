/*
 * Holds one quote for each product type, premium and standard, returned together by
 * SuccessfulQuotePackage.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class QuotePackage
    {
        public QuotePackage(Quote premium, Quote standard)
        {
            Premium = premium;
            Standard = standard;
        }

        public Quote Premium { get; }

        public Quote Standard { get; }
    }
}
