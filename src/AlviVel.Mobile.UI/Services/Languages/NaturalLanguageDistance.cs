/*
 * Immutable pair of display strings, one for a distance's unit and one for its value.
 */
namespace AlviVel.Mobile.UI.Services.Languages
{
    public class NaturalLanguageDistance
    {
        public NaturalLanguageDistance(string unit, string value)
        {
            Unit = unit;
            Value = value;
        }

        public string Unit { get; }
        
        public string Value { get; }
    }
}
