/*
 * Feeds the popular-names statistics panel. It fetches name statistics through the statistics
 * cache and converts them into a listing model. The model holds the top names, the user's dogs
 * whose names are not in that list, and a footer giving the population count. Initialise in the
 * base class calls ConvertToModel with the response.
 */
using AlviVel.PackArea.DataTransfer.Dtos;
using System.Linq;
using AlviVel.Common.Shared.Monad;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.PopularListing;
using AlviVel.Mobile.UI.Services.Pack;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularNames
{
    public class PopularNamesPanelViewModel : PopularListingsPanelViewModel<MostPopularDogNameResponseDto>, IPopularNamesPanelViewModel
    {
        private readonly IStatisticsCache _statisticsCache;
        public PopularNamesPanelViewModel(IStatisticsCache packClientApi) => _statisticsCache = packClientApi;

        protected override Task<Result<MostPopularDogNameResponseDto>> GetRequiredData() => _statisticsCache.GetPopularNames();

        /// <summary>
        /// Rows keep the response's order and flag the user's own dogs. "n0" adds group separators
        /// and drops decimals, so a population of 2500 reads "2,500" under an English culture.
        /// </summary>
        public override PopularListingModel ConvertToModel(MostPopularDogNameResponseDto input)
            => new PopularListingModel(
                input.MostPopularDogNames.Select(popularItem => new PopularListingItem(popularItem.DogName, GetCountDisplay(popularItem), popularItem.IsUsersDog)).ToList(),
                input.UsersDogsNotInMostPopular.Select(otherItem => new PopularListingItem(otherItem.DogName, GetCountDisplay(otherItem), otherItem.IsUsersDog)).ToList(),
                string.Format(PackResources.StatisticsPopularNamesFooter, string.Format("{0:n0}", input.PopulationCount)));

        /// <summary>
        /// Delegates to the base-class rule that chooses the one-dog text, a one-decimal percentage
        /// or a plural dog count for each name row.
        /// </summary>
        private string GetCountDisplay(MostPopularDogNameDto popularItem) => GetPercentageOrCount(popularItem.Count, popularItem.Percentage);
    }
}
