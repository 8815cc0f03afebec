/*
 * A modal page model that shows perk marketing messages in a carousel. Init turns the list into
 * carousel items in Perks, and CancelCommand closes the modal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.DataTransferObjects;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Life
{
    public class PerksPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;
        /// <summary>
        /// Holds the list from the latest Init call.
        /// </summary>
        private List<MarketingMessage> _perkMarketingMessages;

        public PerksPageModel(IModalService modalService)
        {
            _modalService = modalService;

            Perks = new Mobile.Utilities.Utilities.FastObservableCollection<CarouselItem>();

            CancelCommand = new BaseCommand(_ => CancelModal());
        }

        /// <summary>
        /// Each call replaces the carousel's contents with the new list, and the list must not be
        /// null.
        /// </summary>
        public void Init(List<MarketingMessage> perkMarketingMessages)
        {
            _perkMarketingMessages = perkMarketingMessages;
            PopulateCarouselContent(_perkMarketingMessages);
        }

        private void PopulateCarouselContent(List<MarketingMessage> perkMarketingMessages)
        {
            // Reset replaces all items at once. Each message maps to one CarouselItem built from
            // its title, image, text and marketing link, in the original order.
            this.Perks.Reset(new List<Views.Library.CarouselItem>(perkMarketingMessages.Select(marketingMessage => new Views.Library.CarouselItem(marketingMessage.Title,
                marketingMessage.Image,
                marketingMessage.Text,
                marketingMessage.MarketingLink))));
        }

        public Mobile.Utilities.Utilities.FastObservableCollection<CarouselItem> Perks
        {
            get => GetField<Mobile.Utilities.Utilities.FastObservableCollection<CarouselItem>>();
            set => SetField(value);
        }

        private async Task CancelModal()
        {
            await _modalService.Pop();
        }
    }
}
