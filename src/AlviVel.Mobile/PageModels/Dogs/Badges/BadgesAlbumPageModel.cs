/*
 * Keeps the badge album for the currently selected dog: a list of in-progress badges, a list of
 * awarded badges, and the awarded badges paired into two-per-row entries for display. Messenger
 * messages drive it. App-ready subscribes every dog to badge updates, a created dog gets the same
 * subscriptions, and a selected dog is stored, its membership checked and its badges loaded. Badge
 * notifications reload the matching list only when they concern the selected dog. An awarded
 * notification for any dog also takes that dog's pending new badges and opens a modal page.
 * Reloads build their lists first and then reset the bound collections on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVelPageModel = AlviVel.Mobile.PageModels.AlviVelPageModel;
using AlviVel.Maybe;
using AlviVel.Common.Domain;
using AlviVel.Xamvvm.Core;
using AlviVel.Common.Time;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.ViewModels;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using AlviVel.Common.Support;
using AlviVel.Mobile.Extensions;
using AlviVel.Common.Domain.Badges;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Sdk.Parts.Deprecated;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Sdk.Subscriptions;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;



namespace AlviVel.Mobile.PageModels.Dogs.Badges
{
    public class BadgesAlbumPageModel : AlviVelPageModel
    {
        private readonly IApplicationState _state;
        private readonly IValvoLiodk _valvoLiodk;

        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;

        /// <summary>
        /// Selected dog, Nothing until a DogSelectedMessage resolves a dog through the SDK; both
        /// reload methods return early while it is Nothing, and its Id decides whether a
        /// notification touches the visible lists.
        /// </summary>
        private Maybe<Dog> _dog = Maybe<Dog>.Nothing;

        /// <summary>
        /// Resolves each dependency from AlviVelIoC and forwards them to the main constructor.
        /// </summary>
        public BadgesAlbumPageModel()
                : this(
                        AlviVelIoC.Resolve<IApplicationState>(),
                        AlviVelIoC.Resolve<IMessenger>(),
                        AlviVelIoC.Resolve<IValvoLiodk>(),
                        AlviVelIoC.Resolve<ITimeZoneProvider>(),
                        AlviVelIoC.Resolve<ILocalisedDateTimeProvider>())
        {
        }

        public BadgesAlbumPageModel(
                IApplicationState state,
                IMessenger messenger,
                IValvoLiodk valvoLiodk,
                ITimeZoneProvider timeZoneProvider,
                ILocalisedDateTimeProvider dateTimeProvider)
        {
            _state = state;
            _valvoLiodk = valvoLiodk;
            _timeZoneProvider = timeZoneProvider;
            _dateTimeProvider = dateTimeProvider;

            // Each command only wraps a private method; the refresh command passes isRefresh true,
            // which LoadBadges forwards to RefreshDogs.
            ShowInProgressBadgeDetailsCommand = BaseCommand.FromAction<BadgeViewModel>(t =>
                ShowInProgressBadgeDetails(t));
            ShowAwardedBadgeDetailsCommand = BaseCommand.FromAction<BadgeViewModel>(t =>
                ShowAwardedBadgeDetails(t));
            RefreshDogBadgesCommand = BaseCommand.FromTask(t => LoadBadges(isRefresh: true));
            NavigateToAlviVelLifeReadMoreCommand = BaseCommand.FromAction(a => NavigateToAlviVelLifeReadMore());

            // The three collections are created once here; reloads call Reset on these same
            // instances rather than assigning new ones, so the setters and their change
            // notifications are not used by reloads.
            InProgressBadges = new FastObservableCollection<BadgeViewModel>();
            AwardedBadges = new FastObservableCollection<BadgeViewModel>();
            AwardedBadgesGroupedRows = new FastObservableCollection<AwardedBadgeRow>();

            // The messenger is not stored; all three subscriptions are registered with this page
            // model as subscriber and run their handlers asynchronously.
            messenger.Subscribe<AppLifecycleMessage>(
                    subscriber: this,
                    callback: async (subscriber, message) => await HandleAppLifecyleMessage(message));

            messenger.Subscribe<DogSelectedMessage>(
                    subscriber: this,
                    callback: async (subscriber, message) => await HandleDogSelectedMessage(message));

            messenger.Subscribe<DogProfileMessage>(
                    subscriber: this,
                    callback: async (subscriber, message) => await HandleDogProfileMessage(message));
        }

        private async Task<User> GetUser() => await GetDomainUserOrNull(_state.UserId);

        private IValvoLiodkPart<Dog> GetDogsPart() => _valvoLiodk.Dogs;

        private IValvoLiodkBadgesPart GetBadgesPart() => _valvoLiodk.Badges();

        private async Task HandleAppLifecyleMessage(AppLifecycleMessage message)
        {
            // Only the Ready status starts the per-dog subscriptions; other lifecycle statuses are
            // ignored.
            if (message.Result == AppLifecycleMessage.Status.Ready)
            {
                await SubscribeToBadgeNotifications();
            }
        }

        /// <summary>
        /// Any failed SDK result becomes Nothing, so callers only check HasValue and never inspect
        /// the error.
        /// </summary>
        private async Task<Maybe<Dog>> GetDog(IValvoLiodkPart<Dog> dogsPart, Guid id)
        {
            var dogResult = await dogsPart.Get(id);

            if (dogResult.Failed)
                return Maybe<Dog>.Nothing;

            return dogResult.Data.Value.ToMaybe();
        }

        private void SubscribeDogEvents(Dog dog, IValvoLiodkPart sdkPart)
        {
            // Two subscriptions per dog: badge updates go to the awarded handler and in-progress
            // updates to the in-progress handler, both delivered on the main thread.
            var badgesUpdateSubscription = DogSubscription.BadgesUpdate(this, dog);
            sdkPart
                    .Subscribe(badgesUpdateSubscription)
                    .SubscribeOnMainThread(async subscription => await HandleBadgeAwardedNotification(subscription));

            var badgesInProgressSubscription = DogSubscription.BadgesInProgress(this, dog);
            sdkPart
                    .Subscribe(badgesInProgressSubscription)
                    .SubscribeOnMainThread(async subscription => await HandleBadgeInProgressNotification(subscription));
        }

        private async Task HandleDogProfileMessage(DogProfileMessage message)
        {
            // Only newly created dogs need subscribing here; dogs existing at app start were
            // subscribed when the Ready lifecycle message arrived.
            if (message.Result != DogProfileMessage.Status.Created)
                return;

            var dogsPart = GetDogsPart();
            var dogMaybe = await GetDog(dogsPart, message.Dog.Id);
            if (!dogMaybe.HasValue)
                return;

            var dog = dogMaybe.Value;

            var badgesPart = GetBadgesPart();
            SubscribeDogEvents(dog, badgesPart);
        }

        private async Task HandleBadgeAwardedNotification(Subscription subscription)
        {
            var dogsPart = GetDogsPart();
            var badgesPart = GetBadgesPart();

            // The visible awarded list is reloaded only for the selected dog, but the
            // pending-badge modal below is shown for whichever dog the notification names.
            if (_dog.HasValue && _dog.Value.Id == subscription.Id)
                await ReloadAwarded();

            var dogMaybe = await GetDog(dogsPart, subscription.Id);
            if (!dogMaybe.HasValue)
                return;

            var dog = dogMaybe.Value;

            // ToList takes one snapshot of the dequeued badges, so the Any check and the modal's
            // Init see the same items.
            var pendingBadgeNotifications = badgesPart.DequeueNewAwardedBadgesFor(dog).ToList();

            if (pendingBadgeNotifications.Any())
            {
                // The user is fetched inside the init callback, just before the cached modal page
                // model is initialised with user, dog and badges.
                await this.PushModalPageFromCacheAsync<BadgesAwardedNotificationPageModel>(async model =>
                {
                    var user = await GetUser();
                    await model.Init(user, dog, pendingBadgeNotifications);
                });
            }
        }

        private async Task HandleBadgeInProgressNotification(Subscription subscription)
        {
            if (_dog.HasValue && _dog.Value.Id == subscription.Id)
            {
                await ReloadInProgress();
            }
        }

        private async Task SubscribeToBadgeNotifications()
        {
            var dogsPart = GetDogsPart();

            var dogs = await dogsPart.Get();
            if (dogs.Failed)
                return;

            // Each dog returned by the unfiltered Get receives both badge subscriptions; if the
            // call fails, no dog is subscribed.
            foreach (var dog in dogs.Data.Value)
            {
                SubscribeDogEvents(dog, dogsPart);
            }
        }

        public FastObservableCollection<BadgeViewModel> InProgressBadges
        {
            get { return GetField<FastObservableCollection<BadgeViewModel>>(); }
            set
            {
                // SetField returns true only when the value changed, and then FirstInProgressBadge
                // is announced as well because it is derived from this collection.
                if (SetField(value))
                    OnPropertyChanged(nameof(FirstInProgressBadge));
            }
        }

        public BadgeViewModel FirstInProgressBadge => InProgressBadges.FirstOrDefault();

        public FastObservableCollection<BadgeViewModel> AwardedBadges
        {
            get { return GetField<FastObservableCollection<BadgeViewModel>>(); }
            set { SetField(value); }
        }

        public FastObservableCollection<AwardedBadgeRow> AwardedBadgesGroupedRows
        {
            get { return GetField<FastObservableCollection<AwardedBadgeRow>>(); }
            set { SetField(value); }
        }

        public bool IsRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Derived from the collection count and not announced automatically; ReloadAwarded raises
        /// its change after resetting the collection.
        /// </summary>
        public bool HasAwardedBadges => AwardedBadges.Count > 0;

        /// <summary>
        /// Guid.Empty while no dog is selected; the change is raised explicitly when a dog is
        /// selected.
        /// </summary>
        public Guid DogId => _dog.HasValue ? _dog.Value.Id : Guid.Empty;

        public bool HasMembership
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand ShowInProgressBadgeDetailsCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public ICommand ShowAwardedBadgeDetailsCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public ICommand RefreshDogBadgesCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public ICommand NavigateToAlviVelLifeReadMoreCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        protected async Task HandleDogSelectedMessage(DogSelectedMessage message)
        {
            // A null message or a message without a dog is ignored, as is a dog the SDK cannot
            // return.
            if (message?.Dog == null)
                return;

            var dogsPart = GetDogsPart();

            var dogMaybe = await GetDog(dogsPart, message.Dog.Id);
            if (!dogMaybe.HasValue)
                return;

            // _dog is set before membership and badges load, so notifications arriving during the
            // load already match the new dog.
            _dog = dogMaybe;

            // Membership is looked up from the dog carried in the message, not from the freshly
            // fetched one.
            var membership = await message.Dog.GetMembership(_valvoLiodk);
            HasMembership = membership.HasValue;

            OnPropertyChanged(nameof(DogId));

            await LoadBadges(isRefresh: false);
        }

        private async Task ReloadAwarded()
        {
            if (!_dog.HasValue)
                return;

            var dogsPart = GetDogsPart();
            // The dog is fetched again so its awarded badges are current rather than taken from
            // the snapshot in _dog; _dog itself is left unchanged.
            var dogMaybe = await GetDog(dogsPart, _dog.Value.Id);
            if (!dogMaybe.HasValue)
                return;


            var dog = dogMaybe.Value;

            var awardedBadges = await MapAwardedBadgesToBadgeViewModelList(dog);

            var groupedAwardedBadges = new List<AwardedBadgeRow>();
            // Pairs badges two per row; with five badges the rows are (0,1), (2,3) and (4,null),
            // so the last row's second item is null for odd counts.
            for (int i = 0; i < awardedBadges.Count; i += 2)
            {
                var firstItem = awardedBadges[i];
                var secondItem = i + 1 < awardedBadges.Count ? awardedBadges[i + 1] : null;
                groupedAwardedBadges.Add(new AwardedBadgeRow(firstItem, secondItem));
            }

            // Lists are built on the calling thread and applied to the bound collections on the
            // main thread; HasAwardedBadges is raised because a Reset does not notify derived
            // properties.
            Device.BeginInvokeOnMainThread(() =>
            {
                AwardedBadges.Reset(awardedBadges);
                AwardedBadgesGroupedRows.Reset(groupedAwardedBadges);
                OnPropertyChanged(nameof(HasAwardedBadges));
            });
        }

        private async Task ReloadInProgress()
        {
            if (!_dog.HasValue)
                return;

            // Unlike ReloadAwarded, this uses the stored _dog snapshot without fetching it again.
            var dog = _dog.Value;

            // All badge sequences are passed so the SDK can report in-progress entries across them
            // for this dog.
            var badgeSequences = BadgesSdkPart.GetAllBadgeSequences();
            var badgesPart = GetBadgesPart();
            var badgeFormatter = await badgesPart.GetBadgeFormatter();
            BadgeInProgressSeries badgesInProgressSeries =
                    await badgesPart.GetInProgressFor(dog, badgeSequences);

            // Each series entry's Value becomes a view model without an award date, unlike the
            // awarded list.
            var inProgressBadges = badgesInProgressSeries
                    .Select(badge => new BadgeViewModel(badgeFormatter, badge.Value, dog))
                    .ToList();

            Device.BeginInvokeOnMainThread(() =>
            {
                InProgressBadges.Reset(inProgressBadges);
                // Reset bypasses the InProgressBadges setter, so FirstInProgressBadge is raised
                // here by hand.
                OnPropertyChanged(nameof(FirstInProgressBadge));
            });
        }

        private async Task LoadBadges(bool isRefresh)
        {
            try
            {
                // The steps run in order: dogs are refreshed first, then in-progress and then
                // awarded badges. An exception in any step skips the later ones, is logged and is
                // not rethrown. The finally block always clears IsRefreshing and InitialIsBusy, so
                // the spinner stops even on failure.
                IsRefreshing = true;
                await SharedDogSelectorPageModel.RefreshDogs(isRefresh, false);
                await ReloadInProgress();
                await ReloadAwarded();
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
            finally
            {
                IsRefreshing = false;
                InitialIsBusy = false;
            }
        }

        public async Task<List<BadgeViewModel>> MapAwardedBadgesToBadgeViewModelList(Dog dog)
        {
            // The dog's configured time zone turns each award time into a calendar date in the
            // dog's local time rather than the device's.
            var dogTimeZoneInfo = _timeZoneProvider.CreateTimeZoneInfo(dog.Settings.TimeZoneName.Value);

            var badgeFormatter = await GetBadgesPart().GetBadgeFormatter();

            // Only the FirstTimeAwardedSet entries are kept, newest first; for each, only the Date
            // part of the converted time is passed to the view model.
            return dog.AwardedBadges.FirstTimeAwardedSet()
                    .OrderByDescending(badge => badge.Time)
                    .Select(badge => new BadgeViewModel(
                            badgeFormatter,
                            badge.Value,
                            badge.Time.ToLocalTime(dogTimeZoneInfo).Date,
                            dog,
                            _dateTimeProvider))
                    .ToList();
        }

        private void ShowInProgressBadgeDetails(BadgeViewModel requestedBadge)
        {
            // The detail page receives a new collection built from the current items rather than
            // the bound collection itself, along with the tapped badge.
            var badgeModels = InProgressBadges.Select(b => b);
            NavigateToBadgeDetail(new FastObservableCollection<BadgeViewModel>(badgeModels), requestedBadge, true);
        }

        private void ShowAwardedBadgeDetails(BadgeViewModel requestedBadge)
        {
            var badgeModels = AwardedBadges.Select(b => b);
            // The awarded list is handed over the same way, and navigation is always animated from
            // both handlers.
            NavigateToBadgeDetail(new FastObservableCollection<BadgeViewModel>(badgeModels), requestedBadge, true);
        }


        /// <summary>
        /// Navigation is dispatched to the main thread and the method returns before the page is
        /// pushed. An InvalidOperationException from the push is swallowed. Any other exception is
        /// logged and rethrown inside the dispatched delegate.
        /// </summary>
        public void NavigateToBadgeDetail(FastObservableCollection<BadgeViewModel> badges, BadgeViewModel requestedBadge, bool animateNavigation)
        {
            Device.BeginInvokeOnMainThread(async () =>
                                           {
                                               try
                                               {
                                                   await this.PushPageFromCacheAsync<BadgeDetailPageModel>(
                                                       pm => pm.Init(badges, requestedBadge),
                                                       animated: animateNavigation);
                                               }
                                               catch (InvalidOperationException)
                                               {
                                                   // ignore, another navigation was performed right away
                                               }
                                               catch (Exception e)
                                               {
                                                   L.Log(LogLevel.Error, this, e);
                                                   throw;
                                               }
                                           });
        }

        /// <summary>
        /// Delegates entirely to OpenUrlHelper; no page state is read or changed.
        /// </summary>
        private void NavigateToAlviVelLifeReadMore()
            => OpenUrlHelper.AlviVelLifeFindOutMore();

    }
}
