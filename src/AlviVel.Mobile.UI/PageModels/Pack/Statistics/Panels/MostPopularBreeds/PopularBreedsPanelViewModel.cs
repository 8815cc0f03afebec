/*
 * Feeds the popular-breeds statistics panel. It fetches breed statistics through the statistics
 * cache and turns the response into a listing model. The model holds the top breeds, the user's
 * breeds that fall outside that top list, and a footer with the population size. ConvertToModel is
 * reached through the base class's Initialise.
 */
using System.Linq;
using AlviVel.Common.Shared.Monad;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.PopularListing;
using AlviVel.Mobile.UI.Services.Pack;
using AlviVel.PackArea.DataTransfer.Dtos;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.MostPopularBreeds
{
    public class PopularBreedsPanelViewModel : PopularListingsPanelViewModel<MostPopularDogBreedsResponseDto>, IPopularBreedsPanelViewModel
    {
        private readonly IStatisticsCache _statisticsCache;
        public PopularBreedsPanelViewModel(IStatisticsCache statisticsCache) => _statisticsCache = statisticsCache;

        protected override Task<Result<MostPopularDogBreedsResponseDto>> GetRequiredData() => _statisticsCache.GetPopularBreeds();

        /// <summary>
        /// Both lists keep the order the response gives. Each row carries the breed name, a figure
        /// text from GetCountDisplay and whether it is one of the user's dogs. The population is
        /// formatted with "n0", so 12345 becomes "12,345" under an English culture before it goes
        /// into the footer resource.
        /// </summary>
        public override PopularListingModel ConvertToModel(MostPopularDogBreedsResponseDto input)
            => new PopularListingModel(
                input.MostPopularDogBreedsDtos.Select(popularItem => new PopularListingItem(popularItem.DogBreedName, GetCountDisplay(popularItem), popularItem.IsUsersDog)).ToList(),
                input.UserBreedNotInMostPopular.Select(otherItem => new PopularListingItem(otherItem.DogBreedName, GetCountDisplay(otherItem), otherItem.IsUsersDog)).ToList(),
                string.Format(PackResources.StatisticsPopularBreedsFooter, string.Format("{0:n0}", input.PopulationCount)));

        /// <summary>
        /// Hands a breed row's count and percentage to the shared base-class rule, which picks
        /// between the one-dog text, a percentage and a dog count.
        /// </summary>
        private string GetCountDisplay(MostPopularDogBreedsDto popularItem) => GetPercentageOrCount(popularItem.Count, popularItem.Percentage);
    }
}
