/*
 * Outcome for a single priced quote, carried together with the product model that describes the
 * products.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class SuccessfulQuote : RecognisedQuoteResponse
    {
        public SuccessfulQuote(ProductModel productModel, Quote quote)
        {
            ProductModel = productModel;
            Quote = quote;
        }

        public ProductModel ProductModel { get; }

        public Quote Quote { get; }
    }
}
