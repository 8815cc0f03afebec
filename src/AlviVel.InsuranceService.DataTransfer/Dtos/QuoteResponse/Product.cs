/*
 * Describes one insurance product: name, subtitle, selling points, vet fee limit, per-condition
 * limits, benefits, marketing messages and a payments disclaimer. ProductModel holds two of these,
 * a premium one and a standard one.
 */
using System.Collections.Generic;
using AlviVel.Common.DataTransferObjects;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class Product
    {
        public Product(string name, string subtitle, List<string> keySellingPoints, string vetFeeLimit,
            List<ConditionLimit> conditionLimits, List<Benefit> benefits, List<MarketingMessage> marketingMessages,
            string productPaymentsDisclaimer)
        {
            // Every list is stored by reference, so later changes to the caller's lists show
            // through.
            Name = name;
            Subtitle = subtitle;
            KeySellingPoints = keySellingPoints;
            VetFeeLimit = vetFeeLimit;
            ConditionLimits = conditionLimits;
            Benefits = benefits;
            MarketingMessages = marketingMessages;
            ProductPaymentsDisclaimer = productPaymentsDisclaimer;
        }

        public string Name { get; }
        public string Subtitle { get;}
        public List<string> KeySellingPoints { get; }
        public string VetFeeLimit { get;}
        public List<ConditionLimit> ConditionLimits { get; }
        public List<Benefit> Benefits { get; }
        public List<MarketingMessage> MarketingMessages { get; }
        /// <summary>
        /// Unlike the other properties, this one has a public setter, so it can be replaced after
        /// construction.
        /// </summary>
        public string ProductPaymentsDisclaimer { get; set; }
    }
}
