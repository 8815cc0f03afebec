/*
 * Runs the advertisement panel shown when a dog has no policy. Init stores the dog and the
 * no-policy DTO, turns the DTO's marketing messages into carousel items and resets the carousel to
 * its first slide. The instant-quote command reads the postcode from that stored DTO, so Init must
 * run before the command can work. It then either opens a missing-postcode modal or sends a quote
 * message through the inherited messenger.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.DataTransferObjects;
using AlviVel.InsuranceService.DataTransfer.Dtos.InsuranceStatus;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Xamvvm.Core;
using static AlviVel.Maybe.MaybeSomethingNothingHelpers;

namespace AlviVel.Mobile.UI.ViewModels.Insurance.MainTab
{
    public class AdvertisementViewModel : AlviVelPageModel, IAdvertisementViewModel
    {
        private readonly IModalService _modalService;
        private NoPolicy _noPolicyDto;
        private Dog _dog;

        public AdvertisementViewModel(
            IModalService modalService
        )
        {
            _modalService = modalService;
            GenerateInstantQuoteCommand = new BaseCommand(async (_) => { await LaunchInstantQuoteJourney(); });
            // Starts as an empty list so that the first SequenceEqual in PopulateCarouselContent
            // has a non-null sequence to compare against, since SequenceEqual throws on a null
            // argument.
            CarouselSections = new List<CarouselItem>();
        }

        /// <summary>
        /// If the postcode is Nothing, the missing-postcode modal is pushed. Otherwise a
        /// ShowQuoteMessage is sent. Before Init runs, _noPolicyDto is null.
        /// </summary>
        private async Task LaunchInstantQuoteJourney()
        {
            if (IsNothing(_noPolicyDto.RatingFactors.Postcode))
            {
                await _modalService.Push<MissingPostcodePageModel>(null, true);
            }
            else
            {
                _messenger.Send(new ShowQuoteMessage());
            }
        }

        public void Init(Dog dog, NoPolicy noPolicyDto)
        {
            _dog = dog;
            _noPolicyDto = noPolicyDto;
            PopulateCarouselContent(noPolicyDto.CarouselContent);
            // Runs on every Init, even when the carousel content matched and was not replaced.
            SelectedCarouselIndex = 0;
        }

        private void PopulateCarouselContent(List<MarketingMessage> perkMarketingMessages)
        {
            // Maps each message to one item in the same order, with the fourth item argument
            // always Nothing.
            var newCarouselSections =
                new List<CarouselItem>(perkMarketingMessages.Select<MarketingMessage, CarouselItem>(marketingMessage => new CarouselItem(marketingMessage.Title, marketingMessage.Image, marketingMessage.Text, Maybe<string>.Nothing)));
            // The list is replaced only when its items differ under CarouselItem equality, so an
            // identical Init keeps the existing instance. The index is reset before the new items
            // are assigned.
            if (!newCarouselSections.SequenceEqual(CarouselSections))
            {
                SelectedCarouselIndex = 0;
                CarouselSections = newCarouselSections;
            }
        }
        
        public IEnumerable<CarouselItem> CarouselSections
        {
            get => GetField<IEnumerable<CarouselItem>>();
            set => SetField(value);
        }
        
        public ICommand GenerateInstantQuoteCommand { get; }

        public int SelectedCarouselIndex
        {
            get => GetField<int>();
            set => SetField(value);
        }
    }
}
