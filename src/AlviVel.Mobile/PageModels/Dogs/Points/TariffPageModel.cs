/*
 * Builds a modal page listing the points each visible line item of the default tariff is worth for
 * one dog, plus a fixed list of four tiers. Init must run before the bound properties hold
 * anything. It fetches the tariff through the SDK, adjusts each item's points to the dog's
 * activity goal and local date, and fills the collection and the tier list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life.Tariffs;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Maybe;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Points
{
    public class TariffPageModel : AlviVelPageModel
    {
        private readonly IValvoLiodk _sdk;
        private readonly ITimeNow _timeNow;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly IPlatformTimeZone _platformTimeZone;

        public TariffPageModel(
            IValvoLiodk sdk,
            ITimeNow timeNow,
            ITimeZoneNameConverter timeZoneNameConverter,
            IPlatformTimeZone platformTimeZone
        )
        {
            _sdk = sdk;
            _timeNow = timeNow;
            _timeZoneNameConverter = timeZoneNameConverter;
            _platformTimeZone = platformTimeZone;

            // Closing goes through CancelModal so that failures to pop the page are handled there
            // and do not escape the command.
            CancelModalCommand = BaseCommand.FromTask(t => CancelModal());
        }

        public async Task Init(Dog dog)
        {
            // The tariff id is fixed, so every dog starts from the same tariff and only the
            // adjusted points differ.
            var tariff = (await _sdk.Domain.Get<Tariff>(DefaultTariffFactory.AlviVelDefaultTariffId)).Value;
            var adjustableTariff = new GoalAdjustableTariff(tariff);

            // The dog's own time zone setting is used when it yields a TimeZoneInfo; otherwise the
            // device zone is used, which decides the date the points are adjusted for.
            var timeZone = dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(_platformTimeZone.PlatformTimeZone);
            var today = _timeNow.DateNow(timeZone);
            // Select is lazy, so the adjusted points are computed only when AddRange enumerates it
            // below.
            var items = adjustableTariff.GetVisibleLineItems()
                .Select(item => new TariffLineItemViewModel(item.Description.Value, adjustableTariff.GetAdjustedPoints(item, dog.ActivityGoal, today)));

            // A fresh collection replaces any earlier one, so a repeat Init rebinds the list
            // instead of appending to it.
            TariffLineItems = new FastObservableCollection<TariffLineItemViewModel>();
            TariffLineItems.AddRange(items);

            // Thresholds rise by 10000 per tier: 15000 points lies between Silver (10000) and Gold
            // (20000). New Guids are made on each call, so tier ids change between Init calls.
            TierViewModels = new System.Collections.Generic.List<TierViewModel> {
                new TierViewModel(Guid.NewGuid(), Sdk.Resources.Localisation.PointsResources.DogTierBronze, 0),
                new TierViewModel(Guid.NewGuid(), Sdk.Resources.Localisation.PointsResources.DogTierSilver, 10000),
                new TierViewModel(Guid.NewGuid(), Sdk.Resources.Localisation.PointsResources.DogTierGold, 20000),
                new TierViewModel(Guid.NewGuid(), Sdk.Resources.Localisation.PointsResources.DogTierPlatinum, 30000)
            };
        }

        public ICommand CancelModalCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public FastObservableCollection<TariffLineItemViewModel> TariffLineItems
        {
            get { return GetField<FastObservableCollection<TariffLineItemViewModel>>(); }
            set { SetField(value); }
        }

        public System.Collections.Generic.List<TierViewModel> TierViewModels
        {
            get { return GetField<System.Collections.Generic.List<TierViewModel>>(); }
            set { SetField(value); }
        }

        private async Task CancelModal()
        {
            try
            {
                // An ArgumentOutOfRangeException is ignored; any other exception is logged, so the
                // command never throws.
                await this.PopModalPageAsync();
            }
            catch (ArgumentOutOfRangeException)
            {
                //already at top
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
        }
    }
}
