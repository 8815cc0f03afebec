/*
 * Shows an insurance advert for a dog with no policy. Init stores the dog and the no-policy data
 * and fills a carousel from its marketing messages. The reveal command then pushes either a
 * missing-postcode modal or an information-check modal built from the stored rating factors. Init
 * must run before the command executes, because the launch reads the stored no-policy data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using static AlviVel.Maybe.MaybeSomethingNothingHelpers;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Insurance
{
    public class AdvertisementViewModel : AlviVelPageModel, IAdvertisementViewModel
    {
        private readonly IModalService _modalService;
        private NoPolicy _noPolicyDto;
        private Dog _dog;

        public AdvertisementViewModel(IModalService modalService)
        {
            _modalService = modalService;
            RevealInstantQuoteCommand = 
                BaseCommand.FromTask(async (o) => await LaunchInstantQuoteJourney());
            CarouselSections = new FastObservableCollection<CarouselItem>();
        }

        private async Task LaunchInstantQuoteJourney()
        {
            // A Nothing postcode routes to the missing-postcode modal. Otherwise the push gets an
            // initialiser that hands the stored dog and rating factors to the new page model's
            // Init.
            if (_noPolicyDto.RatingFactors.Postcode.IsNothing())
            {
                await _modalService.Push<MissingPostcodePageModel>();
            }
            else
            {
                await _modalService.Push<InformationCheckPageModel>(
                    (pm) => pm.Init(_dog, _noPolicyDto.RatingFactors),
                    true);
            }
        }

        public void Init(Dog dog, NoPolicy noPolicyDto)
        {
            _dog = dog;
            _noPolicyDto = noPolicyDto;

            PopulateCarouselContent(noPolicyDto.CarouselContent);
            // Reset to the first slide even when PopulateCarouselContent kept the existing items.
            SelectedCarouselIndex = 0;
        }

        private void PopulateCarouselContent(List<Common.DataTransferObjects.MarketingMessage> perkMarketingMessages)
        {
            // Each marketing message becomes one carousel item from its title, image and text,
            // with Nothing as the fourth value.
            var newCarouselSections = new FastObservableCollection<CarouselItem>(
                perkMarketingMessages.Select(marketingMessage =>
                    new CarouselItem(
                        marketingMessage.Title,
                        marketingMessage.Image,
                        marketingMessage.Text,
                        Maybe<string>.Nothing)));

            // Items are compared in order with default equality. An identical list leaves the
            // bound collection alone. Any difference resets the index and replaces the contents of
            // the same collection instance rather than assigning a new one.
            if (!newCarouselSections.SequenceEqual(CarouselSections))
            {
                SelectedCarouselIndex = 0;
                CarouselSections.Reset(newCarouselSections);
            }
        }

        public FastObservableCollection<CarouselItem> CarouselSections
        {
            get => GetField<FastObservableCollection<CarouselItem>>();
            set => SetField(value);
        }

        public ICommand RevealInstantQuoteCommand { get; }

        public int SelectedCarouselIndex
        {
            get => GetField<int>();
            set => SetField(value);
        }
    }

    public interface IAdvertisementViewModel
    {
        void Init(Dog dog, NoPolicy noPolicyDto);
    }
}
