/*
 * One priced quote for a product type starting on a given date. Every money amount is a string, so
 * this type does no arithmetic or rounding. It also holds links to the policy wording and the
 * product information document.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.InsuranceService.DataTransfer.Dtos.Enums;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class Quote
    {
        /// <summary>
        /// Each argument is assigned in order with no checks, so null or empty strings are kept as
        /// they are.
        /// </summary>
        public Quote(Date startDate, string quoteId, string pricePerMonth, string annualPremiumPrice, string salesTax,
            string excessDue, string coInsuranceDue, Uri fullPolicyWording, Uri insuranceProductInformationDocument, ProductType productType)
        {
            StartDate = startDate;
            QuoteId = quoteId;
            PricePerMonth = pricePerMonth;
            AnnualPremiumPrice = annualPremiumPrice;
            SalesTax = salesTax;
            ExcessDue = excessDue;
            CoInsuranceDue = coInsuranceDue;
            FullPolicyWording = fullPolicyWording;
            InsuranceProductInformationDocument = insuranceProductInformationDocument;
            ProductType = productType;
        }

        public Date StartDate { get; }
        public string QuoteId { get; }
        public string PricePerMonth { get; }
        public string AnnualPremiumPrice { get; }
        public string SalesTax { get; }
        public string ExcessDue { get; }
        public string CoInsuranceDue { get; }
        public Uri FullPolicyWording { get; }
        public Uri InsuranceProductInformationDocument { get; }
        /// <summary>
        /// Ties the quote to CARE or SHARE through ProductType's Value.
        /// </summary>
        public ProductType ProductType { get; }
    }
}
