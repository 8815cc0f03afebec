/*
 * Backs a modal that holds the partner info given to Init in a bindable property and closes the
 * modal through the modal service when cancelled.
 */
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using PartnerInfo = AlviVel.InsuranceService.DataTransfer.Dtos.PartnerInfo;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    /// <summary>
    /// Modal showing the insurer's disclaimer text from the partner info passed to Init.
    /// </summary>
    public class InsuranceProviderDisclaimerPageModel : AlviVelPageModel
    {
        public InsuranceProviderDisclaimerPageModel(IModalService modalService)
        {
            // The lambda captures modalService directly, so the class keeps no field for it.
            CancelCommand = new BaseCommand(async o => { await modalService.Pop(); });
        }

        /// <summary>
        /// Init only stores the value; callers pass the partner info before the page shows it.
        /// </summary>
        public void Init(PartnerInfo partnerInfo)
        {
            PartnerInfo = partnerInfo;
        }

        public PartnerInfo PartnerInfo
        {
            get => GetField<PartnerInfo>();
            set => SetField(value);
        }
    }
}
