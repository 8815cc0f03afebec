/*
 * Immutable description and value pair for one benefit, listed in Product.Benefits; both strings
 * are stored as given.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus
{
    public class Benefit
    {
        public string Description { get; }
        public string Value { get; }

        public Benefit(string description, string value)
        {
            Description = description;
            Value = value;
        }
    }
}
