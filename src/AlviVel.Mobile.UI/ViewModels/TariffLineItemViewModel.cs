/*
 * Immutable pair of a tariff line's description and its points value, both fixed at construction.
 */
namespace AlviVel.Mobile.UI.ViewModels {
    public class TariffLineItemViewModel {
        public string Description { get; }
        public int Points { get; }

        public TariffLineItemViewModel(string description, int points) {
            Description = description;
            Points = points;
        }
    }
}
