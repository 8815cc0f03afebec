/*
 * Shows a modal when a revised quote exists, offering two choices: keep the original monthly price
 * starting today, or take the revised price from the revised start date. Each choice records the
 * selection and runs the primary command. Moving on either diverts to the terms change alert, when
 * the policy wording or product information document has changed, or adopts the chosen quote and
 * continues to contact details.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class PriceChangeAlertViewModel : InsuranceComponentContentBaseViewModel, IPriceChangeAlertViewModel, IShowNextInsurancePage
    {
        private readonly IModalService _modalService;
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;

        /// <summary>
        /// True keeps the original quote; false replaces it with the revised quote and product
        /// model when moving on.
        /// </summary>
        private bool StartToday { get; set; }

        public string StartTodayText
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public string StartOnSelectedDateText
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public ICommand StartTodayCommand { get; }

        public ICommand StartOnSelectedDateCommand { get; }

        public PriceChangeAlertViewModel(IModalService modalService, ILocalisedDateTimeProvider dateTimeProvider)
        {
            _modalService = modalService;
            _dateTimeProvider = dateTimeProvider;

            StartTodayCommand = new BaseCommand(o => SetSelectionAndContinue(true));
            StartOnSelectedDateCommand = new BaseCommand(o => SetSelectionAndContinue(false));
        }

        protected override Task Init()
        {
            PageTitle = InsuranceResources.PriceChangeAlertTitle;
            PageSubTitle = InsuranceResources.PriceChangeAlertSubtitle;

            IsModal = true;

            IsPrimaryButtonVisible = false;
            IsSecondaryButtonVisible = false;

            StartTodayText = string.Format(
                InsuranceResources.PriceChangeAlertButton2, Quote.PricePerMonth);

            // MaybeRevisedQuote must hold a value when this page initialises; its start date is
            // shown as day and month.
            var startDate = _dateTimeProvider.Get(MaybeRevisedQuote.Value.StartDate, DateTimeViewFormat.DayAndMonth);

            StartOnSelectedDateText = string.Format(
                InsuranceResources.PriceChangeAlertButton1, startDate, MaybeRevisedQuote.Value.PricePerMonth);

            return base.Init();
        }

        private void SetSelectionAndContinue(bool value)
        {
            StartToday = value;
            // Both buttons are hidden, so these commands run the primary command in their place
            // after recording the choice.
            PrimaryCommand.Execute(null);
        }

        public async Task ShowNextPage(IInsuranceComponentService componentService)
        {
            // A change in either document takes priority over the price choice, which is not
            // applied on this branch.
            if (MaybeRevisedQuote.Value.FullPolicyWording != Quote.FullPolicyWording ||
                MaybeRevisedQuote.Value.InsuranceProductInformationDocument != Quote.InsuranceProductInformationDocument)
            {
                _modalService.Pop(false);

                await componentService.ShowPage(componentService.GetPageModel<TermsChangeAlertViewModel>(), true);
            }
            else
            {
                if (!StartToday)
                {
                    // The revised quote and product model are copied into the shared state, so
                    // later pages and the purchase use them.
                    Quote = MaybeRevisedQuote.Value;

                    ProductModel = RevisedProductModel.Value;
                }

                _modalService.Pop(false);

                await componentService.ShowPage(componentService.GetPageModel<ContactDetailsViewModel>(), true);
            }
        }
    }
}
