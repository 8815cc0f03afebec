/*
 * Adds no members; the partner info is handed straight to the base constructor.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class FeatureLocked : RecognisedInsuranceStatus
    {
        public FeatureLocked(PartnerInfo partnerInfo) : base(partnerInfo)
        {
        }
    }
}
