/*
 * Immutable pair naming a condition and its maximum payout, listed in Product.ConditionLimits. The
 * amount is kept as a string, so no arithmetic happens here.
 */
using Newtonsoft.Json;

namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class ConditionLimit
    {
        public string Condition { get; }
        public string MaxAmountPayable { get; }

        public ConditionLimit(string condition, string maxAmountPayable)
        {
            Condition = condition;
            MaxAmountPayable = maxAmountPayable;
        }
    }
}
