/*
 * Abstract middle layer above the successful and unsuccessful purchase outcomes.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public abstract class RecognisedPolicySaleResponse : PolicySaleResponse
    {
        protected RecognisedPolicySaleResponse()
        {
        }
    }
}
