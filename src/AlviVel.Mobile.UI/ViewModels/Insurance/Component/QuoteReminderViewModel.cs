/*
 * Shows a summary of the current quote before buying: a table of annual premium, monthly payment,
 * excess and co-insurance, plus payments and tax disclaimers. Which disclaimers are shown depends
 * on whether the premium product is chosen, and the page is marked valid as soon as it
 * initialises.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Connections.API.Insurance;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Views;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class QuoteReminderViewModel : InsuranceComponentContentBaseViewModel, IQuoteReminderViewModel
    {
        /// <summary>
        /// Wraps a value in content markup with a bold span; only the annual premium row uses it.
        /// </summary>
        private const string BoldFormat = "<content><span style ='bold'>{0}</span></content>";

        public List<TableLineItem> CalculatedPayments
        {
            get => GetField<List<TableLineItem>>();
            set => SetField<List<TableLineItem>>(value);
        }

        public string PaymentsDisclaimer
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public string PremiumTaxDisclaimer
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public ICommand PaymentsDisclaimerLinkTappedCommand { get; }

        public QuoteReminderViewModel(IOpenUrlService openUrlService)
        {
            // The table starts as an empty list and stays empty if Init finds no quote.
            CalculatedPayments = new List<TableLineItem>();

            // Tapping a disclaimer link opens the URL passed as the command parameter.
            PaymentsDisclaimerLinkTappedCommand = new BaseCommand<string>(openUrlService.OpenUrlUsingCommandParameter);
        }

        protected override Task Init()
        {
            IsValid = true;

            PageTitle = InsuranceResources.QuoteReminderTitle;

            // The payments disclaimer comes from the premium or the standard product, according to
            // IsPremium.
            PaymentsDisclaimer = IsPremium ? ProductModel.PremiumProduct.ProductPaymentsDisclaimer :
                ProductModel.StandardProduct.ProductPaymentsDisclaimer;

            // Without a quote, the table and the tax disclaimer are left as they were.
            if (Quote != null)
            {
                // Only the first two rows carry keys, TotalAnnualValue and MonthlyPayment.
                CalculatedPayments = new List<TableLineItem>
                {
                    new TableLineItem(
                        InsuranceResources.QuoteReminderAnnualPremium, string.Format(BoldFormat, Quote.AnnualPremiumPrice), key: "TotalAnnualValue"),

                    new TableLineItem(
                        InsuranceResources.QuoteReminderMonthlyPayment, Quote.PricePerMonth, key: "MonthlyPayment"),

                    new TableLineItem(
                        InsuranceResources.QuoteReminderExcessPayable, Quote.ExcessDue),

                    new TableLineItem(
                        InsuranceResources.QuoteReminderCoinsurancePayable, Quote.CoInsuranceDue)
                };

                // Premium quotes also show the AlviVel life fee next to the sales tax.
                PremiumTaxDisclaimer = IsPremium ?
                    string.Format(InsuranceResources.QuoteReminderPremiumTaxAndPplFeeDisclaimer, Quote.SalesTax, ProductModel.PremiumAlviVelLifeFee) :
                        string.Format(InsuranceResources.QuoteReminderPremiumTaxDisclaimer, Quote.SalesTax);
            }

            return base.Init();
        }
    }
}
