/*
 * Recognised status with no data beyond the partner info; its type alone carries the meaning.
 */
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class UpgradeRequired : RecognisedInsuranceStatus
    {
        public UpgradeRequired(PartnerInfo partnerInfo) : base(partnerInfo)
        {
        }
    }
}
