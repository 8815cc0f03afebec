/*
 * Modal alert shown when a re-quote keeps the price but changes the policy wording or product
 * information document. Its commands open the documents of MaybeRevisedQuote, not of the current
 * Quote, so the user sees the new terms. ShowNextPage accepts them by copying the revised quote
 * and product model into Quote and ProductModel. It then closes the modal and continues through
 * the component service.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class TermsChangeAlertViewModel : InsuranceComponentContentBaseViewModel, ITermsChangeAlertViewModel, IShowNextInsurancePage
    {
        public ICommand NavigateToIpidCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand NavigateToPolicyCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        readonly IModalService _modalService;
        readonly IOpenUrlService _openUrlService;

        public TermsChangeAlertViewModel(
            IModalService modalService,
            IOpenUrlService openUrlService)
        {
            _modalService = modalService;
            _openUrlService = openUrlService;

            // The revised quote is read when the command runs, after StartDateViewModel has stored
            // it.
            NavigateToPolicyCommand = new BaseCommand(o => _openUrlService.OpenOnDevice(MaybeRevisedQuote!.Value.FullPolicyWording));
            NavigateToIpidCommand = new BaseCommand(o => _openUrlService.OpenOnDevice(MaybeRevisedQuote!.Value.InsuranceProductInformationDocument));
        }
        
        protected override Task Init()
        {
            PageTitle = InsuranceResources.TermsChangeAlertTitle;
            PageSubTitle = InsuranceResources.TermsChangeAlertSubtitle;
            // Both buttons are hidden, so leaving the alert depends on ShowNextPage or other
            // controls.
            IsModal = true;

            IsPrimaryButtonVisible = false;
            IsSecondaryButtonVisible = false;

            return base.Init();
        }

        public async Task ShowNextPage(IInsuranceComponentService insuranceComponentService)
        {
            // Accepting mirrors the unchanged-quote branch of StartDateViewModel, which adopts the
            // revised quote and product together.
            Quote = MaybeRevisedQuote!.Value;
            ProductModel = RevisedProductModel!.Value;
            // The modal is popped before navigating onward.
            _modalService.Pop(false);
            await insuranceComponentService.ShowNextPageFromBase();
        }
    }
}
