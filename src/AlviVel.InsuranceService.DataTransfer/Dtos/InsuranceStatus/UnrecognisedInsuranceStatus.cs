/*
 * Empty status type given to the converter as its unrecognised type.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class UnrecognisedInsuranceStatus : InsuranceStatus
    {
    }
}
