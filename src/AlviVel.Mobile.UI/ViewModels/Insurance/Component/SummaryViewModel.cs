/*
 * Shows the policy summary for the chosen tier. Init picks the premium or standard product from
 * ProductModel according to IsPremium and turns its condition limits and benefits into table rows.
 * The commands open the current quote's product information or policy document, or a URL passed as
 * the command parameter. The page starts invalid, and nothing here sets it valid.
 */
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Views;
using AlviVel.Xamvvm.Core;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse;
using AlviVel.Sdk.Configuration;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class SummaryViewModel : InsuranceComponentContentBaseViewModel, ISummaryViewModel
    {
        public ICommand NavigateToIpidCommand { get; }

        public ICommand NavigateToPolicyCommand { get; }

        public ICommand BenefitsDisclaimerLinkTappedCommand { get; }

        public ICommand PaymentsDisclaimerLinkTappedCommand { get; }

        public List<TableLineItem> ConditionLimits
        {
            get => GetField<List<TableLineItem>>();
            set => SetField(value);
        }

        public List<TableLineItem> BenefitLimits
        {
            get => GetField<List<TableLineItem>>();
            set => SetField(value);
        }

        public SummaryViewModel(IOpenUrlService openUrlService)
        {
            // Quote is read when the command runs, not at construction, so a quote replaced later
            // in the flow is the one opened.
            NavigateToIpidCommand = new BaseCommand(o => openUrlService.OpenOnDevice(Quote!.InsuranceProductInformationDocument));
            NavigateToPolicyCommand = new BaseCommand(o => openUrlService.OpenOnDevice(Quote!.FullPolicyWording));
            PaymentsDisclaimerLinkTappedCommand =
                new BaseCommand<string>(openUrlService.OpenUrlUsingCommandParameter);
            BenefitsDisclaimerLinkTappedCommand =
                new BaseCommand<string>(openUrlService.OpenUrlUsingCommandParameter);
            // Empty lists give bindings non-null values until Init fills them.
            ConditionLimits = new List<TableLineItem>();
            BenefitLimits = new List<TableLineItem>();
            IsValid = false;
        }

        protected override Task Init()
        {
            PageTitle = Resources.InsuranceResources.SummaryComponentHeading;
            PageSubTitle = Resources.InsuranceResources.SummaryComponentSubHeading;

            // ProductModel must be set before Init runs.
            var product = IsPremium ? ProductModel!.PremiumProduct : ProductModel!.StandardProduct;

            // Each Init replaces both lists with new ones built from the product, so rows are not
            // appended twice.
            ConditionLimits = product.ConditionLimits
                .Select(c => new TableLineItem(c.Condition, c.MaxAmountPayable)).ToList();
            BenefitLimits = product.Benefits
                .Select(c => new TableLineItem(c.Description, c.Value)).ToList();

            return base.Init();
        }
    }
}
