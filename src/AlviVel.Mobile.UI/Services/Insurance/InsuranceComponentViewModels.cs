/*
 * Collects the eleven insurance journey content view models passed to the constructor and returns
 * them as one list of ComponentContentBaseViewModel. InsuranceComponentService turns that list
 * into a set when it is constructed. Each dependency arrives as an interface and is converted to
 * its concrete view model class, because the list holds the shared base type. The list order
 * matches the page order that InsuranceComponentService builds in Launch.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.Services.Insurance
{
    public class InsuranceComponentViewModels : IInsuranceComponentViewModels
    {
        private readonly IStartBuyJourneyViewModel _startBuyJourneyViewModel;
        private readonly IStartDateViewModel _startDateViewModel;
        private readonly IPriceChangeAlertViewModel _priceChangeAlertViewModel;
        private readonly ITermsChangeAlertViewModel _termsChangeAlertViewModel;
        private readonly IContactDetailsViewModel _contactDetailsViewModel;
        private readonly ISummaryViewModel _summaryViewModel;
        private readonly IQuoteReminderViewModel _quoteReminderViewModel;
        private readonly IDirectDebitViewModel _directDebitViewModel;
        private readonly IDeclarationViewModel _declarationViewModel;
        private readonly IPurchaseSuccessViewModel _successViewModel;
        private readonly ITooOldAlertViewModel _tooOldAlertViewModel;

        /// <summary>
        /// The parameter order differs from the field order above; only the assignments below
        /// decide which field holds which view model.
        /// </summary>
        public InsuranceComponentViewModels(IStartBuyJourneyViewModel startBuyJourneyViewModel, 
            IStartDateViewModel startDateViewModel, 
            IContactDetailsViewModel contactDetailsViewModel, 
            ISummaryViewModel summaryViewModel, 
            IQuoteReminderViewModel quoteReminderViewModel, 
            IDirectDebitViewModel directDebitViewModel, 
            IDeclarationViewModel declarationViewModel, 
            IPurchaseSuccessViewModel successViewModel, 
            IPriceChangeAlertViewModel priceChangeAlertViewModel, 
            ITermsChangeAlertViewModel termsChangeAlertViewModel,
            ITooOldAlertViewModel tooOldAlertViewModel)
        {
            _startBuyJourneyViewModel = startBuyJourneyViewModel;
            _startDateViewModel = startDateViewModel;
            _contactDetailsViewModel = contactDetailsViewModel;
            _summaryViewModel = summaryViewModel;
            _quoteReminderViewModel = quoteReminderViewModel;
            _directDebitViewModel = directDebitViewModel;
            _declarationViewModel = declarationViewModel;
            _successViewModel = successViewModel;
            _priceChangeAlertViewModel = priceChangeAlertViewModel;
            _termsChangeAlertViewModel = termsChangeAlertViewModel;
            _tooOldAlertViewModel = tooOldAlertViewModel;
        }

        /// <summary>
        /// Builds a new list on each call, so a caller that changes it does not affect this object.
        /// </summary>
        public List<ComponentContentBaseViewModel> GetViewModels()
        {
            var list = new List<ComponentContentBaseViewModel>();
            // Each as cast gives null when the supplied object is not that concrete class, and
            // that null goes into the list unchanged.
            list.Add(_startBuyJourneyViewModel as StartBuyJourneyViewModel);
            list.Add(_startDateViewModel as StartDateViewModel);
            list.Add(_contactDetailsViewModel as ContactDetailsViewModel);
            list.Add(_summaryViewModel as SummaryViewModel);
            list.Add(_quoteReminderViewModel as QuoteReminderViewModel);
            list.Add(_directDebitViewModel as DirectDebitViewModel);
            list.Add(_declarationViewModel as DeclarationViewModel);
            list.Add(_successViewModel as PurchaseSuccessViewModel);
            list.Add(_priceChangeAlertViewModel as PriceChangeAlertViewModel);
            list.Add(_termsChangeAlertViewModel as TermsChangeAlertViewModel);
            list.Add(_tooOldAlertViewModel as TooOldAlertViewModel);

            return list;
        }
    }
}
