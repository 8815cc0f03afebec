/*
 * Empty outcome type; a successful purchase carries no extra data.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public class SuccessfulPolicySale : RecognisedPolicySaleResponse
    {        
    }
}
