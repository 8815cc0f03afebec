/*
 * Pairs a condition with the maximum amount payable for it, both held as strings set once in the
 * constructor.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos
{
    public class ConditionLimit
    {
        public string Condition { get; }
        public string MaxAmountPayable { get; }

        public ConditionLimit(string condition, string maxAmountPayable)
        {
            this.Condition = condition;
            this.MaxAmountPayable = maxAmountPayable;
        }
    }
}
