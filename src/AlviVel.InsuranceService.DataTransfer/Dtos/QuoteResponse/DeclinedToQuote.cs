/*
 * Quote outcome that returns the product model but no Quote.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class DeclinedToQuote : RecognisedQuoteResponse
    {
        public DeclinedToQuote(ProductModel productModel)
        {
            ProductModel = productModel;
        }

        public ProductModel ProductModel { get; }
    }
}
