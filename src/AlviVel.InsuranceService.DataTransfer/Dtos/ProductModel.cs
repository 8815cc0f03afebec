/*
 * Gathers a premium and a standard Product with the partner details, purchase declaration lines
 * and three separate disclaimers, each set once by the constructor with no null checks.
 */
using System.Collections.Generic;

namespace AlviVel.InsuranceService.DataTransfer.Dtos
{
    public class ProductModel
    {
        public ProductModel(Product premiumProduct, Product standardProduct, PartnerInfo partnerInfo, List<string> purchaseDeclaration, string generalPaymentsDisclaimer, string vetFeesDisclaimer, string benefitsDisclaimer)
        {
            // Premium and standard are separate parameters of the same type, so swapping the first
            // two arguments still compiles but mixes the products up.
            PremiumProduct = premiumProduct;
            StandardProduct = standardProduct;
            PartnerInfo = partnerInfo;
            PurchaseDeclaration = purchaseDeclaration;
            GeneralPaymentsDisclaimer = generalPaymentsDisclaimer;
            VetFeesDisclaimer = vetFeesDisclaimer;
            BenefitsDisclaimer = benefitsDisclaimer;
        }

        public Product PremiumProduct { get; }
        public Product StandardProduct { get; }
        public PartnerInfo PartnerInfo { get; }
        public List<string> PurchaseDeclaration { get; }
        public string GeneralPaymentsDisclaimer { get; }
        public string VetFeesDisclaimer { get; }
        public string BenefitsDisclaimer { get; }
    }
}
