/*
 * Failed purchase outcome whose only data is an error message string.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public class UnsuccessfulPolicySale : RecognisedPolicySaleResponse
    {
        public UnsuccessfulPolicySale(
            string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
