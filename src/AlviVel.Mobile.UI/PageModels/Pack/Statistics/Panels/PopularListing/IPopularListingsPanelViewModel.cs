/*
 * Pairs a settable PopularListingModel with a settable LoadingState; it does not derive from
 * IStatisticsPanelViewModel, so it has no LoadData.
 */
using AlviVel.Mobile.UI.Services.State;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.PopularListing
{
    public interface IPopularListingsPanelViewModel
    {
        PopularListingModel ListingModel { get; set; }
        LoadingState LoadingState { get; set; }
    }
}
