/*
 * Holds one benefit as a description and a value, both strings fixed at construction.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos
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
