/*
 * Describes one insurance product for display, with limits held as strings and grouped details as
 * lists of ConditionLimit, Benefit and MarketingMessage entries; ProductModel holds two of these.
 */
using System.Collections.Generic;
using AlviVel.Common.DataTransferObjects;

namespace AlviVel.InsuranceService.DataTransfer.Dtos
{
    public class Product
    {
        public Product(string name, string subtitle, List<string> keySellingPoints, string vetFeeLimit, List<ConditionLimit> conditionLimits, List<Benefit> benefits, List<MarketingMessage> marketingMessages, string productPaymentsDisclaimer)
        {
            Name = name;
            Subtitle = subtitle;
            // The lists are stored as given, not copied, so later changes the caller makes to them
            // show through these properties.
            KeySellingPoints = keySellingPoints;
            VetFeeLimit = vetFeeLimit;
            ConditionLimits = conditionLimits;
            Benefits = benefits;
            MarketingMessages = marketingMessages;
            ProductPaymentsDisclaimer = productPaymentsDisclaimer;
        }

        public string Name { get; }
        public string Subtitle { get; }
        public List<string> KeySellingPoints { get; }
        public string VetFeeLimit { get; }
        public List<ConditionLimit> ConditionLimits { get; }
        public List<Benefit> Benefits { get; }
        public List<MarketingMessage> MarketingMessages { get; }
        /// <summary>
        /// Unlike the rest, this property has a setter, so the payments disclaimer can be replaced
        /// after construction.
        /// </summary>
        public string ProductPaymentsDisclaimer { get; set; }
    }
}
