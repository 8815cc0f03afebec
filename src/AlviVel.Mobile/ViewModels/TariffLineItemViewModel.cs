/*
 * A read-only pair of a tariff description and its point value.
 */
namespace AlviVel.Mobile.ViewModels
{
    public class TariffLineItemViewModel
    {
        public TariffLineItemViewModel(string description, int points)
        {
            Description = description;
            Points = points;
        }

        public string Description { get; }

        public int Points { get; }
    }
}
