/*
 * Bank details sent with a policy purchase. The three strings are stored exactly as given, and
 * this type does no format checks on sort code or account number.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.PolicySale
{
    public class PaymentDetails
    {
        public PaymentDetails(string sortCode, string bankAccountNumber, string holderName)
        {
            SortCode = sortCode;
            BankAccountNumber = bankAccountNumber;
            HolderName = holderName;
        }

        public string SortCode { get; }

        public string BankAccountNumber { get; }

        public string HolderName { get; }
    }
}
