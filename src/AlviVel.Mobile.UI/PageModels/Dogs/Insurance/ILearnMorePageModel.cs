/*
 * Declares a synchronous Init taking a product model, a premium-selected flag, and both the
 * premium and standard quotes.
 */
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public interface ILearnMorePageModel
    {
        void Init(ProductModel productModel, bool isPremiumSelected, Quote premiumQuote, Quote standardQuote);
    }
}
