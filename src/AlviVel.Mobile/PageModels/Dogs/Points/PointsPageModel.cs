/*
 * Reacts to DogSelectedMessage: it fetches the dog through the SDK, records whether the dog has a
 * membership, then loads its points. The refresh command runs the same load with isRefresh set. A
 * load refreshes the shared dog list, builds a new ledger away from the UI, then swaps the ledger
 * and balance in on the main thread and disposes the old ledger. The tariff page opens for the dog
 * that was loaded last.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels.Points;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.PageModels.Dogs.Points
{
    /// <summary>
    /// The Points tab of the selected dog: a members' ledger of points transactions grouped by
    /// month and day with the balance left to exchange, or an invitation to join for a dog without
    /// a membership.
    /// </summary>
    public class PointsPageModel : AlviVelPageModel
    {
        private readonly IValvoLiodk _valvoLiodk;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;

        private Maybe<Dog> _dog = Maybe<Dog>.Nothing;

        /// <summary>
        /// Resolves the same four services from the IoC container and passes them to the main
        /// constructor.
        /// </summary>
        public PointsPageModel()
            : this(
                AlviVelIoC.Resolve<IMessenger>(),
                AlviVelIoC.Resolve<IValvoLiodk>(),
                AlviVelIoC.Resolve<ITimeZoneProvider>(),
                AlviVelIoC.Resolve<ILocalisedDateTimeProvider>())
        {
        }

        public PointsPageModel(
            IMessenger messenger,
            IValvoLiodk valvoLiodk,
            ITimeZoneProvider timeZoneProvider,
            ILocalisedDateTimeProvider dateTimeProvider)
        {
            _valvoLiodk = valvoLiodk;
            _timeZoneProvider = timeZoneProvider;
            _dateTimeProvider = dateTimeProvider;

            // Refresh passes isRefresh true on to RefreshDogs; a dog selection passes false.
            RefreshCommand = BaseCommand.FromTask(t => LoadPoints(isRefresh: true));
            NavigateToTariffPageCommand = BaseCommand.FromTask(t => NavigateToTariffPage());
            NavigateToReadMoreUrlCommand = BaseCommand.FromAction(a => OpenUrlHelper.AlviVelLifeFindOutMore());
            NavigateToPrizeStoreUrlCommand = BaseCommand.FromAction(a => OpenUrlHelper.AlviVelLifePrizeStore());

            Ledger = new PointsTransactionLedgerViewModel(dateTimeProvider);
            IsRefreshEnabled = true;

            // Every DogSelectedMessage the messenger delivers reloads this page for that dog.
            messenger.Subscribe<DogSelectedMessage>(
                    subscriber: this,
                    callback: async (subscriber, message) => await HandleDogSelectedMessage(message));
        }

        public PointsTransactionLedgerViewModel Ledger
        {
            get => GetField<PointsTransactionLedgerViewModel>();
            set => SetField(value);
        }

        public int AvailableBalance
        {
            get => GetField<int>();
            set => SetField(value);
        }

        public bool HasMembership
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool IsRefreshEnabled
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool IsRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand RefreshCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand NavigateToTariffPageCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand NavigateToReadMoreUrlCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand NavigateToPrizeStoreUrlCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// An unknown dog, or one the SDK cannot return, leaves the previous dog on screen.
        /// </summary>
        private async Task HandleDogSelectedMessage(DogSelectedMessage message)
        {
            if (message?.Dog == null)
                return;

            var dogResult = await _valvoLiodk.Dogs.Get(message.Dog.Id);
            if (dogResult.Failed)
                return;

            // _dog becomes the SDK's copy of the dog, not the message's instance. Later loads and
            // the tariff navigation use this copy.
            _dog = dogResult.Data.Value.ToMaybe();

            // Membership is read from the message's dog, not from the fetched copy.
            var membership = await message.Dog.GetMembership(_valvoLiodk);
            HasMembership = membership.HasValue;

            await LoadPoints(isRefresh: false);
        }

        /// <summary>
        /// Any failure is logged and swallowed; the busy flags are always cleared.
        /// </summary>
        private async Task LoadPoints(bool isRefresh)
        {
            try
            {
                // IsRefreshing covers both the refresh of the shared dog list and the ledger
                // rebuild.
                IsRefreshing = true;
                await SharedDogSelectorPageModel.RefreshDogs(isRefresh, false);
                await ReloadLedger();
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
            finally
            {
                IsRefreshing = false;
                // Cleared after the first load too, whether or not it worked, so the initial busy
                // state cannot stay on.
                InitialIsBusy = false;
            }
        }

        /// <summary>
        /// Rebuilds the ledger from the dog's effective points transactions, placed on the days of
        /// the dog's own time zone. A dog with no points record shows an empty ledger and a zero
        /// balance.
        /// </summary>
        private async Task ReloadLedger()
        {
            if (!_dog.HasValue)
                return;

            var dog = _dog.Value;
            var points = await _valvoLiodk.Domain.Get<AlviVel.Common.Domain.Life.Points>(dog.Id);
            // TimeZoneName.Value is read without a check, so the dog's settings must carry a time
            // zone name.
            var dogTimeZoneInfo = _timeZoneProvider.CreateTimeZoneInfo(dog.Settings.TimeZoneName.Value);

            // A new ledger is built aside instead of clearing the old one, so the screen keeps its
            // previous content until the swap.
            var ledger = new PointsTransactionLedgerViewModel(_dateTimeProvider);
            var balance = 0;
            if (points.HasValue)
            {
                // Only effective transactions are listed. The balance comes from the points record
                // itself and is not summed from the list.
                ledger.AddRange(points.Value.PointsTransactions.EffectivePointsTransactions()
                    .Select(transaction => new PointsTransactionViewModel(transaction, dogTimeZoneInfo)));
                balance = points.Value.Balance;
            }

            // Bound properties change on the main thread. The old ledger is disposed only after
            // the new one has replaced it.
            Device.BeginInvokeOnMainThread(() =>
            {
                var previous = Ledger;
                Ledger = ledger;
                AvailableBalance = balance;
                previous?.Dispose();
            });
        }

        private async Task NavigateToTariffPage()
        {
            if (!_dog.HasValue)
                return;

            var dog = _dog.Value;
            try
            {
                // The tariff page model comes from the cache and gets the dog through Init. An
                // InvalidOperationException here is ignored.
                await this.PushModalPageFromCacheAsync<TariffPageModel>(async pm => await pm.Init(dog));
            }
            catch (InvalidOperationException)
            {
                // ignore, another navigation was performed right away
            }
        }
    }
}
