/*
 * Input to a policy purchase: the quote being bought, the UTC time the declaration was agreed to,
 * and the bank details. IPolicySaleService.PurchasePolicy takes it together with the user and dog
 * ids.
 */
using AlviVel.Common.Time;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public class PolicyPurchaseRequest
    {
        public PolicyPurchaseRequest(string quoteId, UtcTime declarationAgreedToAt, PaymentDetails paymentDetails)
        {
            QuoteId = quoteId;
            DeclarationAgreedToAt = declarationAgreedToAt;
            PaymentDetails = paymentDetails;
        }

        public string QuoteId { get; }

        public UtcTime DeclarationAgreedToAt { get; }

        public PaymentDetails PaymentDetails { get; }
    }
}
