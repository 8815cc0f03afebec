/*
 * Base for panels that show a ranked listing. Initialise stores the subclass's ConvertToModel
 * result in ListingModel, and GetPercentageOrCount gives subclasses one rule for each row's figure
 * text.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Resources;
using AlviVel.PackArea.DataTransfer.Dtos;

namespace AlviVel.Mobile.UI.PageModels.Pack.Statistics.Panels.PopularListing
{
    public abstract class PopularListingsPanelViewModel<T> : StatisticsPanelViewModel<T>, IPopularListingsPanelViewModel where T : PackResponseDto
    {
        public abstract PopularListingModel ConvertToModel(T input);

        protected override Task Initialise(T input)
        {
            ListingModel = ConvertToModel(input);
            return Task.CompletedTask;
        }

        public PopularListingModel ListingModel { get => GetField<PopularListingModel>(); set => SetField<PopularListingModel>(value); }

        /// <summary>
        /// A count of 1 always gives the one-dog text. Counts of 2 or more with a percentage above
        /// 0.1 give one decimal, so 5 dogs at 12.34 gives "12.3 %". Anything else, such as 0 dogs
        /// or 5 dogs at 0.05, gives the plural text with the count.
        /// </summary>
        protected string GetPercentageOrCount(int itemCount, double percentage)
        {
            if (itemCount == 1)
                return PackResources.PackOnlyOne;
            else if (percentage > 0.1 && !(itemCount < 2))
                return string.Format("{0:F1} %", percentage);
            return string.Format(PackResources.NumberOfDogsPlural, itemCount);
        }
    }
}
