/*
 * Bundles the premium and standard products with partner info, the purchase declaration lines and
 * several disclaimer texts; quote outcomes carry it.
 */
using System.Collections.Generic;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class ProductModel
    {
        public ProductModel(Product premiumProduct, Product standardProduct, PartnerInfo partnerInfo,
            List<string> purchaseDeclaration, string generalPaymentsDisclaimer, string vetFeesDisclaimer,
            string benefitsDisclaimer, string premiumAlviVelLifeFee)
        {
            PremiumProduct = premiumProduct;
            StandardProduct = standardProduct;
            PartnerInfo = partnerInfo;
            PurchaseDeclaration = purchaseDeclaration;
            GeneralPaymentsDisclaimer = generalPaymentsDisclaimer;
            VetFeesDisclaimer = vetFeesDisclaimer;
            BenefitsDisclaimer = benefitsDisclaimer;
            PremiumAlviVelLifeFee = premiumAlviVelLifeFee;
        }

        public Product PremiumProduct { get; }

        public Product StandardProduct { get; }

        /// <summary>
        /// Separate from any PartnerInfo held on a status object; nothing here ties the two
        /// together.
        /// </summary>
        public PartnerInfo PartnerInfo { get; }

        /// <summary>
        /// One string per declaration line, kept in list order.
        /// </summary>
        public List<string> PurchaseDeclaration { get; }

        public string GeneralPaymentsDisclaimer { get; }

        public string VetFeesDisclaimer { get; }

        public string BenefitsDisclaimer { get; }

        /// <summary>
        /// The only settable property, so it can change after construction while all the others
        /// stay fixed.
        /// </summary>
        public string PremiumAlviVelLifeFee { get; set; }
    }
}
