/*
 * Middle layer between InsuranceStatus and the concrete statuses. It holds the partner info that
 * each subtype passes up, which UnrecognisedInsuranceStatus lacks.
 */
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public abstract class RecognisedInsuranceStatus : InsuranceStatus
    {
        public RecognisedInsuranceStatus(PartnerInfo partnerInfo)
        {
            PartnerInfo = partnerInfo;
        }

        public PartnerInfo PartnerInfo { get; }
    }
}
