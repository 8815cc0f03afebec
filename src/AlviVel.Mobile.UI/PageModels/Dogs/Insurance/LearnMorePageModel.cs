/*
 * Backs a modal that compares the standard and premium insurance products side by side and opens
 * their documents. The constructor gives every bound list an empty value and wires the close and
 * disclaimer commands; Init must then be called once with the product pair, the user's choice and
 * both quotes to fill the tables, carousel and titles and build the document commands. Selected
 * and Alternate read _isPremiumSelected, so the choice decides which product's name and marketing
 * messages are shown and which quote's documents open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Analytics;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public class LearnMorePageModel : AlviVelPageModel, ILearnMorePageModel
    {
        private readonly IModalService _modalService;
        private readonly IOpenUrlService _openUrlService;
        /// <summary>
        /// Set only by Init and raises no change notification itself; Selected and Alternate are
        /// refreshed through the product setters instead.
        /// </summary>
        private bool _isPremiumSelected;
        /// <summary>
        /// Markup template that wraps a value in a bold span; Init uses it for the monthly price
        /// cells only.
        /// </summary>
        private const string BoldFormat = "<content><span style ='bold'>{0}</span></content>";
        public LearnMorePageModel(IModalService modalService, IOpenUrlService openUrlService)
        {
            _modalService = modalService;
            _openUrlService = openUrlService;
            _isPremiumSelected = false;
            CancelCommand = new BaseCommand(_ => Cancel());
            PaymentsDisclaimerLinkTappedCommand = new BaseCommand<string>(OpenPaymentsDisclaimer);
            BenefitsDisclaimerLinkTappedCommand = new BaseCommand<string>(OpenBenefitsDisclaimer);
            // Empty lists and the carousel collection let bindings resolve before Init runs.
            Payments = new List<TableLineItem>();
            CarouselItems = new FastObservableCollection<CarouselItem>();
            ConditionLimits = new List<TableLineItem>();
            BenefitLimits = new List<TableLineItem>();
        }

        public void Init(ProductModel productModel, bool isPremiumSelected, Quote premiumQuote, Quote standardQuote)
        {
            // Assigned before the product properties so that the Selected and Alternate
            // notifications their setters raise already reflect the new choice.
            _isPremiumSelected = isPremiumSelected;
            ProductModel = productModel;
            PremiumProduct = ProductModel.PremiumProduct;
            StandardProduct = ProductModel.StandardProduct;
            PremiumQuote = premiumQuote;
            StandardQuote = standardQuote;
            // Each row is built as label, standard value, premium value, so the standard column
            // comes before the premium one.
            Payments = new List<TableLineItem>
            {
                new TableLineItem(InsuranceResources.LearnMoreMonthlyPayment,
                    string.Format(BoldFormat, standardQuote.PricePerMonth),
                    string.Format(BoldFormat, premiumQuote.PricePerMonth)),
                new TableLineItem(InsuranceResources.LearnMoreExcessDue,
                    standardQuote.ExcessDue,
                    premiumQuote.ExcessDue),
                new TableLineItem(InsuranceResources.LearnMoreCoInsuranceDue,
                    standardQuote.CoInsuranceDue,
                    premiumQuote.CoInsuranceDue)
            };

            // Rows pair by position, so premium entry 2 is matched with standard entry 2; the
            // standard list needs at least as many entries as the premium list or the indexer
            // throws, and any extra standard entries are dropped.
            ConditionLimits = PremiumProduct.ConditionLimits.Select((t, i) => 
                    new TableLineItem(t.Condition,
                            StandardProduct.ConditionLimits[i].MaxAmountPayable,
                            t.MaxAmountPayable))
                .ToList();

            // Same positional pairing as the condition limits, using each benefit's description as
            // the row label.
            BenefitLimits = PremiumProduct.Benefits.Select((t, i) =>
                    new TableLineItem(t.Description,
                            StandardProduct.Benefits[i].Value,
                            t.Value)).ToList();

            // Reset replaces the carousel content in one step with the chosen product's marketing
            // messages.
            CarouselItems.Reset(Selected.MarketingMessages.Select(message =>
                new CarouselItem(message.Title, message.Image, message.Text, message.MarketingLink)));
            // The resource string receives a colour hex (orange when premium is chosen, mid
            // otherwise) and the chosen product's name.
            TitleText = string.Format(InsuranceResources.LearnMoreModalTitle, 
                isPremiumSelected ? TextColours.OrangeText.ToHex() :TextColours.MidText.ToHex(), 
                Selected.Name);
            
            // Both names are wrapped in bold spans using the reversed text colours; the breakdown
            // title receives the premium span first and the standard span second.
            var premiumWithSpan = "<span style='bold' colour='" + TextColours.ReversedOrangeText.ToHex() + "'>" +
                      PremiumProduct.Name + "</span>";
            var standardWithSpan = "<span style='bold' colour='" + TextColours.ReversedMidText.ToHex() + "'>" +
                      StandardProduct.Name + "</span>";

            ComparisonTitle = string.Format(InsuranceResources.LearnMoreBreakdownTitle, premiumWithSpan, standardWithSpan);
 
            // The lambda captures the quotes passed to Init, not the PremiumQuote and
            // StandardQuote properties, and reads _isPremiumSelected when it runs; calling Init
            // again replaces the command.
            NavigateToIpidCommand = new BaseCommand(o =>
                _openUrlService.OpenOnDevice(_isPremiumSelected
                    ? premiumQuote.InsuranceProductInformationDocument
                    : standardQuote.InsuranceProductInformationDocument));
            
            NavigateToPolicyCommand = new BaseCommand(o =>
                _openUrlService.OpenOnDevice(_isPremiumSelected
                    ? premiumQuote.FullPolicyWording
                    : standardQuote.FullPolicyWording));
        }
        private async Task Cancel() => await _modalService.Pop();

        /// <summary>
        /// The tapped link passes its command parameter straight to the URL service.
        /// </summary>
        private async Task OpenPaymentsDisclaimer(string param)
        {
            await _openUrlService.OpenUrlUsingCommandParameter(param);
        }
        
        private async Task OpenBenefitsDisclaimer(string param)
        {
            await _openUrlService.OpenUrlUsingCommandParameter(param);
        }
        
        public string TitleText { get => GetField<string>(); set => SetField(value); }
        public string ComparisonTitle { get => GetField<string>(); set => SetField(value); }
        
        public List<TableLineItem> Payments { get => GetField<List<TableLineItem>>(); set => SetField(value); }
        public List<TableLineItem> ConditionLimits { get => GetField<List<TableLineItem>>(); set => SetField(value); }
        public List<TableLineItem> BenefitLimits { get => GetField<List<TableLineItem>>(); set => SetField(value); }
        
        public ProductModel ProductModel { get => GetField<ProductModel>(); private set => SetField(value); }
        
        /// <summary>
        /// Its setter also notifies Selected and Alternate, because those computed properties have
        /// no backing value of their own.
        /// </summary>
        public Product PremiumProduct
        {
            get => GetField<Product>(); 
            private set
            {
                SetField(value);
                OnPropertyChanged(nameof(Selected));
                OnPropertyChanged(nameof(Alternate));
            }
        }
        public Product StandardProduct
        {
            get => GetField<Product>(); 
            private set
            {
                SetField(value);
                OnPropertyChanged(nameof(Selected));
                OnPropertyChanged(nameof(Alternate));
            }
        }
        
        public Quote PremiumQuote { get => GetField<Quote>(); set => SetField(value); }
        public Quote StandardQuote { get => GetField<Quote>(); set => SetField(value); }
        
        public ICommand NavigateToIpidCommand { get => GetField<ICommand>(); set => SetField(value); }
        public ICommand NavigateToPolicyCommand { get => GetField<ICommand>(); set => SetField(value); }
        
        /// <summary>
        /// Null until Init has set the product pair.
        /// </summary>
        public Product Selected => _isPremiumSelected ? PremiumProduct : StandardProduct;
        public Product Alternate => _isPremiumSelected ? StandardProduct : PremiumProduct;
        
        public FastObservableCollection<CarouselItem> CarouselItems { get; }
        public ICommand CancelCommand { get; }
        public ICommand PaymentsDisclaimerLinkTappedCommand { get; }
        public ICommand BenefitsDisclaimerLinkTappedCommand { get; }
    }
}
