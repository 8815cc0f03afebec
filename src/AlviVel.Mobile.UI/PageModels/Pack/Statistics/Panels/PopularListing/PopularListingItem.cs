/*
 * Immutable row for a popular listing, holding a primary label, a right-hand label and a highlight
 * flag, all set once by the constructor.
 */
namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.PopularListing
{
    public class PopularListingItem
    {
        public PopularListingItem(string primaryLabel, string rightLabel, bool isHighlighted)
        {
            PrimaryLabel = primaryLabel;
            RightLabel = rightLabel;
            IsHighlighted = isHighlighted;
        }

        public string PrimaryLabel { get; }
        public string RightLabel { get; }
        public bool IsHighlighted { get; }
    }
}
