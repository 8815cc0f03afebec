/*
 * A modal page model showing how points are earned and what tiers exist for a dog. Init stores the
 * dog id. Each time the page appears, OnAppearing fetches the tariff page for that id and fills
 * the line items and tier list. Cancel closes the modal, ignores an ArgumentOutOfRangeException
 * and logs any other exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.AwardService.DataTransfer.Dtos;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Life
{
    public class TariffPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;
        private readonly IAwardClientApi _awardClientApi;

        /// <summary>
        /// Stays Nothing until Init runs, and while it is Nothing OnAppearing skips the fetch.
        /// </summary>
        private Maybe<Guid> _dogId = Maybe<Guid>.Nothing;

        public TariffPageModel(IModalService modalService, IAwardClientApi awardClientApi)
        {
            _modalService = modalService;
            _awardClientApi = awardClientApi;

            CancelCommand = new BaseCommand(_ => CancelModal());

            TariffLineItems = new Mobile.Utilities.Utilities.FastObservableCollection<TariffLineItemViewModel>();
        }

        /// <summary>
        /// Runs on every appearance, so the data is fetched again and replaced each time the page
        /// is shown.
        /// </summary>
        public override async void OnAppearing()
        {
            // If no dog id was given, or the call fails, the state is still set to Complete so the
            // loading indicator is cleared.
            CurrentLoadingState = LoadingState.Loading;

            if (_dogId.HasValue)
            {
                var result = await _awardClientApi.GetTariffPage(_dogId.Value);

                if (result.Succeeded)
                {
                    var page = result.Data.Value;

                    // The projection is lazy and is only evaluated when Reset enumerates it.
                    var lineItems = page.TariffLineItems.Select(x => new TariffLineItemViewModel(x.Description, x.Points));

                    this.TariffLineItems.Reset(lineItems);

                    // The colour is built from the tier's red, green and blue values with full
                    // opacity. ToList fixes the tiers into a new list that replaces the old one as
                    // a whole.
                    this.TierViewModels = page.Tiers.Select(x => new TierViewModel(x.Id, x.Name, x.DogTierName, x.Threshold, new TierBannerViewModel(x.ImageSource), Color.FromArgb(x.ColourRGB.Red, x.ColourRGB.Green, x.ColourRGB.Blue))).ToList();

                    CurrentLoadingState = LoadingState.Complete;
                }
            }

            CurrentLoadingState = LoadingState.Complete;
        }

        public void Init(Guid dogId)
        {
            _dogId = dogId.ToMaybe();
        }

        /// <summary>
        /// Computed on every read; it wraps the three branded words in a single content element.
        /// </summary>
        public string PageTitle => $"<content>{BrandedWording.AlviVel} {BrandedWording.LifeWithTrademarkSpanPart} {BrandedWording.Points}</content>";

        public Mobile.Utilities.Utilities.FastObservableCollection<TariffLineItemViewModel> TariffLineItems
        {
            get => GetField<Mobile.Utilities.Utilities.FastObservableCollection<TariffLineItemViewModel>>();
            set => SetField(value);
        }

        public List<TierViewModel> TierViewModels
        {
            get => GetField<List<TierViewModel>>();
            set => SetField(value);
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        private async Task CancelModal()
        {
            try
            {
                await _modalService.Pop();
            }
            catch (ArgumentOutOfRangeException) // Stops a crash if the user presses cancel button too quickly. Not a great mechanism
            {
            }
            catch (Exception exception)
            {
                // Other exceptions are logged and not rethrown, so the cancel command does not
                // fault.
                L.Log(LogEntry.Error(this, LogData.Create(exception)));
            }
        }
    }
}
