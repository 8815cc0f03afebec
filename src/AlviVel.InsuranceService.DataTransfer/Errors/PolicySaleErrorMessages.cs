/*
 * Fixed error texts for purchase failures; as consts, their values are compiled into any assembly
 * that uses them.
 */
namespace AlviVel.InsuranceService.DataTransfer.Errors
{
    public static class PolicySaleErrorMessages
    {
        public const string ServerError =
            "A server error occurred when trying to purchase this policy.";

        public const string BadRequest = "The request to purchase this policy was rejected.";
    }
}
