/*
 * Collects and validates UK direct debit bank details, then stores them in the shared
 * PaymentDetails for the later purchase. Each field is trimmed on entry, and whenever a value
 * changes the whole page is revalidated.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.Component
{
    public class DirectDebitViewModel : InsuranceComponentContentBaseViewModel, IDirectDebitViewModel, IShowNextInsurancePage
    {
        /// <summary>
        /// Account numbers must be exactly eight digits; sort codes must be three hyphen-separated
        /// pairs of digits, and 00-00-00 is refused by the negative lookahead.
        /// </summary>
        private static readonly Regex AccountNumberRegex = new Regex("^[0-9]{8}$");
        private static readonly Regex SortCodeRegex = new Regex("^(?!(?:00-00-00))(?:[0-9]{2}-[0-9]{2}-[0-9]{2})$");
        
        public string AccountHolderName
        {
            get => GetField<string>();
            set
            {
                // Validation runs only when SetField reports a change, so entering the same
                // trimmed text again does nothing.
                if (SetField<string>(value?.Trim())) CheckIfPageValid();
            }
        }

        public string AccountNumber
        {
            get => GetField<string>();
            set
            {
                if (SetField<string>(value?.Trim())) CheckIfPageValid();
            }
        }

        public string BankSortCode
        {
            get => GetField<string>();
            set
            {
                if (SetField<string>(value?.Trim())) CheckIfPageValid();
            }
        }

        public string DirectDebitInstruction
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public string DirectDebitGuarantee
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        protected override Task Init()
        {
            PageTitle = InsuranceResources.DirectDebitTitle;

            DirectDebitGuarantee = string.Format(InsuranceResources.DirectDebitGuarantee, ProductModel.PartnerInfo.Name);

            DirectDebitInstruction = string.Format(InsuranceResources.DirectDebitInstruction, ProductModel.PartnerInfo.Name);

            return base.Init();
        }

        public async Task ShowNextPage(IInsuranceComponentService insuranceComponentService)
        {
            // The hyphens required by the sort code check are removed before storing, so 12-34-56
            // is stored as 123456.
            var formattedSort = BankSortCode.Replace("-", string.Empty);

            PaymentDetails = new PaymentDetails(formattedSort, AccountNumber, AccountHolderName);

            await insuranceComponentService.ShowNextPageFromBase();
        }

        private void CheckIfPageValid()
        {
            // A null holder name makes the length comparison false, and a name needs at least two
            // characters after trimming.
            IsValid = AccountHolderName?.Length >= 2 &&
                      !(AccountNumber is null) &&
                      !(BankSortCode is null) &&
                      AccountNumberRegex.IsMatch(AccountNumber) &&
                      SortCodeRegex.IsMatch(BankSortCode);
        }

        public override void Reset()
        {
            // Each null assignment that changes a field reruns the check, which leaves the page
            // invalid.
            AccountHolderName = null;
            AccountNumber = null;
            BankSortCode = null;

            base.Reset();
        }
    }
}
