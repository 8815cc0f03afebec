/*
 * Maps insurance buy-journey component view models to their component views. It builds one
 * DataTemplate per view type once, in the constructor, and returns that same instance for every
 * matching item. It plugs into ComponentDataTemplateSelector, whose OnSelectTemplate calls
 * GetDataTemplateForComponentPageModel and then sets the hosting page on the template returned.
 */
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.UI.Views.Insurance.ComponentViews;
using AlviVel.Mobile.UI.Views.Library.Pages;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class InsuranceComponentDataTemplateSelector : ComponentDataTemplateSelector
    {
        /// <summary>
        /// Each cached template is shared by all items of its view model type. It therefore carries
        /// whichever page the base class set on it most recently.
        /// </summary>
        private readonly DataTemplate _startBuyJourneyDataTemplate;
        private readonly DataTemplate _startDateDataTemplate;
        private readonly DataTemplate _contactDetailsDataTemplate;
        private readonly DataTemplate _summaryDataTemplate;
        private readonly DataTemplate _quoteReminderDataTemplate;
        private readonly DataTemplate _directDebitDataTemplate;
        private readonly DataTemplate _declarationDataTemplate;
        private readonly DataTemplate _purchaseSuccessDataTemplate;
        private readonly DataTemplate _priceChangeAlertDataTemplate;
        private readonly DataTemplate _termsChangeAlertDataTemplate;
        private readonly DataTemplate _tooOldAlertDataTemplate;

        /// <summary>
        /// Unlike the property-based selectors, these templates are fixed here and cannot be
        /// swapped from XAML. Adding a component takes a new field, a line in this constructor and
        /// an arm in the switch below.
        /// </summary>
        public InsuranceComponentDataTemplateSelector()
        {
            _startBuyJourneyDataTemplate = new DataTemplate(typeof(StartBuyJourneyComponentView));
            _startDateDataTemplate = new DataTemplate(typeof(StartDateComponentView));
            _contactDetailsDataTemplate = new DataTemplate(typeof(ContactDetailsComponentView));
            _summaryDataTemplate = new DataTemplate(typeof(SummaryComponentView));
            _quoteReminderDataTemplate = new DataTemplate(typeof(QuoteReminderComponentView));
            _directDebitDataTemplate = new DataTemplate(typeof(DirectDebitComponentView));
            _declarationDataTemplate = new DataTemplate(typeof(DeclarationComponentView));
            _purchaseSuccessDataTemplate = new DataTemplate(typeof(PurchaseSuccessComponentView));
            _priceChangeAlertDataTemplate = new DataTemplate(typeof(PriceChangeAlertComponentView));
            _termsChangeAlertDataTemplate = new DataTemplate(typeof(TermsChangeAlertComponentView));
            _tooOldAlertDataTemplate = new DataTemplate(typeof(TooOldAlertComponentView));
        }

        /// <summary>
        /// The base class casts the item before calling this method, so a null item still arrives
        /// here. Null matches no type pattern and goes to the default arm. That arm throws
        /// ArgumentException for null and for any unmapped view model type alike.
        /// </summary>
        protected override DataTemplate GetDataTemplateForComponentPageModel(ComponentContentBaseViewModel componentViewModel) => componentViewModel switch
        {
            StartBuyJourneyViewModel _ => _startBuyJourneyDataTemplate,
            StartDateViewModel _ => _startDateDataTemplate,
            ContactDetailsViewModel _ => _contactDetailsDataTemplate,
            SummaryViewModel _ => _summaryDataTemplate,
            QuoteReminderViewModel _ => _quoteReminderDataTemplate,
            DirectDebitViewModel _ => _directDebitDataTemplate,
            DeclarationViewModel _ => _declarationDataTemplate,
            PurchaseSuccessViewModel _ => _purchaseSuccessDataTemplate,
            PriceChangeAlertViewModel _ => _priceChangeAlertDataTemplate,
            TermsChangeAlertViewModel _ => _termsChangeAlertDataTemplate,
            TooOldAlertViewModel _ => _tooOldAlertDataTemplate,
            _ => throw new System.ArgumentException("item provided to InsuranceComponentDataTemplateSelector is not of an appropriate type", nameof(componentViewModel))
        };
    }
}
