/*
 * Empty outcome type given to the converter as its unrecognised type.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public class UnrecogisedPolicySaleResponse : PolicySaleResponse
    {
    }
}
