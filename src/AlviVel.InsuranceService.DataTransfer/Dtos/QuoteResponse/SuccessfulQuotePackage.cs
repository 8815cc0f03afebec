/*
 * Outcome for a package of premium and standard quotes plus the product model. It differs from
 * SuccessfulQuote only in holding a QuotePackage.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class SuccessfulQuotePackage : RecognisedQuoteResponse
    {
        public SuccessfulQuotePackage(ProductModel productModel, QuotePackage quotePackage)
        {
            ProductModel = productModel;
            QuotePackage = quotePackage;
        }

        public ProductModel ProductModel { get; }

        public QuotePackage QuotePackage { get; }
    }
}
