/*
 * Groups two sequences of listing rows with a footer string. The sequences are stored as given and
 * can be replaced later, while the footer is fixed by the constructor.
 */
using System.Collections.Generic;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.PopularListing
{
    public class PopularListingModel
    {
        public PopularListingModel(IEnumerable<PopularListingItem> topItems, IEnumerable<PopularListingItem> bottomItems, string footer)
        {
            TopItems = topItems;
            BottomItems = bottomItems;
            Footer = footer;
        }

        public IEnumerable<PopularListingItem> TopItems { get; set; }
        public IEnumerable<PopularListingItem> BottomItems { get; set; }
        public string Footer { get; }
    }
}
