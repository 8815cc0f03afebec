/*
 * Shows one recorded walk, identified by a dog and the walk's start time. Initialise fills the
 * bound properties with placeholders and then loads the walk from the API. On success,
 * UpdateForWalk fills the date, the map, the timeline and the activity panel. Pull-to-refresh and
 * retry reload the walk. Other commands open a detail modal or delete the walk. The page pops back
 * to the root on a PopWalkPageMessage, on a change of the current dog, or after a successful
 * delete, and broadcasts whether the root should reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Location;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Common.Timezone;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.DeviceLocator;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels.Location.Walks.Models;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Distance = AlviVel.Common.UnitOfMeasure.Distance;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks
{
    public class WalkPageModel : AlviVelPageModel, IPullToRefreshPageModel, IPerformantTabChild
    {
        private readonly IAlertDialogs _dialogs;
        private readonly ILocationClientApi _locationClientApi;
        private readonly ILocationPointCalculator _locationPointCalculator;
        private readonly IDistanceUnitService _distanceUnitService;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IModalService _modalService;
        private readonly ITimeZoneNameConverter _timeZoneNameConverter;
        private readonly ITimeNow _timeNow;
        private readonly IBaseFactory _baseFactory;
        private readonly IMessenger _messenger;
        private readonly INaturalLanguageService _naturalLanguageService;

        /// <summary>
        /// _dog and _walkStartedAt are set by Initialise and together identify the walk in every
        /// API call.
        /// </summary>
        private Dog _dog;
        private UtcTime _walkStartedAt;
        /// <summary>
        /// Set only after a successful load. The detail page receives whatever is held here.
        /// </summary>
        private WalkPageDto _walkDto;
        private TimeZoneInfo _timeZoneInfo;

        public WalkPageModel(
            IPullToRefreshStrategy pullToRefreshStrategy,
            IAlertDialogs dialogs,
            // State
            ICurrentChanger<Dog> currentDogService,
            // Connections
            ILocationClientApi locationClientApi,
            // UI logic
            ILocationPointCalculator locationPointCalculator,
            IDistanceUnitService distanceUnitService,
            IMainThreadInvoker mainThreadInvoker,
            [InjectService] IModalService modalService,
            ITimeZoneNameConverter timeZoneNameConverter,
            ITimeNow timeNow,
            [InjectFactory] IBaseFactory baseFactory,
            IMessenger messenger,
            INaturalLanguageService naturalLanguageService
        )
        {
            _dialogs = dialogs;
            _locationClientApi = locationClientApi;
            _locationPointCalculator = locationPointCalculator;
            _distanceUnitService = distanceUnitService;
            _mainThreadInvoker = mainThreadInvoker;
            _modalService = modalService;
            _timeZoneNameConverter = timeZoneNameConverter;
            _timeNow = timeNow;
            _baseFactory = baseFactory;
            _messenger = messenger;
            _naturalLanguageService = naturalLanguageService;

            PullToRefreshStrategy = pullToRefreshStrategy;

            UseNavigationAnimation = true;

            // An external request to pop is handled without asking the root to reload.
            _messenger.Subscribe<PopWalkPageMessage>(this, async (s, m) => await PopBackToRoot(false));

            // Lets the page leave the walk when a different dog becomes current.
            currentDogService.Register(this, HandleCurrentDogChanged);
                
            // The pull-to-refresh command and the retry command run the same reload.
            RefreshCommand = new Command(() => RefreshWalk());
            
            RetryCommand = new BaseCommand(_ => RefreshWalk());
            
            ShowWalkDetailCommand = new BaseCommand(ShowDetailedWalk);

            DeleteWalkCommand = new BaseCommand(_ => DeleteWalk());
        }

        public string DateOfWalk
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public IEnumerable<GeoPoint> Waypoints
        {
            get => GetField<IEnumerable<GeoPoint>>();
            set => SetField(value);
        }

        public string StartedAt
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string EndedAt
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string Duration
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ActivityDuringWalkModel ActivityDuringWalk
        {
            get => GetField<ActivityDuringWalkModel>();
            set => SetField(value);
        }

        public MapSpan MapSpan
        {
            get => GetField<MapSpan>();
            set => SetField(value);
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public bool IsPullToRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public IPullToRefreshStrategy PullToRefreshStrategy { get; }

        public ICommand DeleteWalkCommand { get; }

        public ICommand RetryCommand { get; }

        public ICommand ShowWalkDetailCommand { get; }

        private async Task ShowDetailedWalk(object arg)
        {
            var walkDetailPage = _baseFactory.GetPageAsNewInstance<WalkDetailPageModel>();
            walkDetailPage.ExecuteOnPageModel(pageModel => pageModel.InitForRecordedWalk(_dog, _walkDto));

            // The detail page is wrapped in its own navigation page before it is pushed modally.
            await _modalService.Push(new NavigationPage((Page)walkDetailPage));
        }

        /// <summary>
        /// The reload flag is broadcast first. The pop to the root and the back-button change
        /// happen on the main thread because they touch the UI.
        /// </summary>
        private async Task PopBackToRoot(bool triggerReload)
        {
            _messenger.Send(new WalkNavigationMessage(triggerReload), null);

            await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
            {
                await this.PopPagesToRootAsync();
                
                PageModelExtensions
                    .GetPageFromCache<DogsTopSectionPageModel>(this)
                    .GetPageModel()
                    .IsBackButtonVisible = false;
            });
        }
        
        private async Task HandleCurrentDogChanged(Maybe<Id<Dog>> currentDogId)
        {
            // Reads Value, so a current dog id must be present. Only a change to a different dog
            // pops the page, and it asks the root to reload.
            if (currentDogId.Value.AsGuid != _dog.Id)
            {
                await PopBackToRoot(true);
            }
        }

        /// <summary>
        /// The loading state and placeholders are set before the network call, so the page never
        /// shows a previous walk while loading.
        /// </summary>
        public async Task Initialise(Dog dog, UtcTime walkStartedAt)
        {
            CurrentLoadingState = LoadingState.Loading;
            _dog = dog;
            _walkStartedAt = walkStartedAt;

            SetBoundPropertiesToEmpty();
            await LoadView();
        }

        private void SetBoundPropertiesToEmpty()
        {
            // Falls back to the device's local zone when the dog has no usable time zone setting.
            // UpdateForWalk later replaces it with the walk's own zone.
            _timeZoneInfo = _dog.Settings.TimeZoneInfo(_timeZoneNameConverter).OrElse(TimeZoneInfo.Local);
            DateOfWalk = "—";
            StartedAt = "-";
            EndedAt = "-";
            // A placeholder route of two identical points at 0,0 with zero distance, stamped with
            // the current time, stands in until the real waypoints load.
            Waypoints = new List<GeoPoint>
            {
                new GeoPoint(0, 0, Distance.From(DistanceUnit.Metre, 0), _timeNow.UtcNow),
                new GeoPoint(0, 0, Distance.From(DistanceUnit.Metre, 0), _timeNow.UtcNow),
            };
            ActivityDuringWalk = ActivityDuringWalkModel.Empty(_distanceUnitService.GetDistanceUnit());
        }

        private async Task LoadView()
        {
            // On failure, the placeholders stay and the state becomes Failed. Data is read only
            // after a success.
            var walkRetrievalResult = await _locationClientApi.GetWalk(_dog.Id, _walkStartedAt);
            if (walkRetrievalResult.Failed)
            {
                CurrentLoadingState = LoadingState.Failed;
                return;
            }

            UpdateForWalk(walkRetrievalResult.Data.Value);

            CurrentLoadingState = LoadingState.Complete;
        }

        private void UpdateForWalk(WalkPageDto walkDto)
        {
            _walkDto = walkDto;

            // Dates and times are shown in the time zone recorded with the walk, not in the dog's
            // current setting.
            _timeZoneInfo = walkDto.TimeZoneName.ToTimeZoneInfo(_timeZoneNameConverter).Value;

            DateOfWalk =
                _naturalLanguageService.ToNaturalDate(
                    _walkStartedAt.ToDate(_timeZoneInfo),
                    _timeZoneInfo,
                    DateTimeViewFormat.LongDate
                    );

            SetMapProperties(_walkDto.Waypoints);
            SetTimelineProperties(_walkDto, _timeZoneInfo);
            SetActivityPanelProperties(_walkDto);
        }

        private void SetActivityPanelProperties(WalkPageDto walkPageDto)
        {
            DistanceUnit distanceUnit = _distanceUnitService.GetDistanceUnit();
            
            // A walk without an activity summary gets an empty model in the user's distance unit.
            ActivityDuringWalk = walkPageDto.ActivityDuringWalk.SelectOrElse(
                summary => ActivityDuringWalkModel.From(summary, distanceUnit),
                () => ActivityDuringWalkModel.Empty(distanceUnit));
        }

        private void SetTimelineProperties(WalkPageDto walkPageDto, TimeZoneInfo timeZoneInfo)
        {
            // Start and end are shown as 24-hour clock times in the walk's time zone.
            StartedAt = walkPageDto.StartedAt.ToLocalTime(timeZoneInfo).ToString("HH:mm");
            EndedAt = walkPageDto.EndedAt.ToLocalTime(timeZoneInfo).ToString("HH:mm");
            Duration = GetSingularOrPluralMinutesWalked(walkPageDto);
        }

        private string GetSingularOrPluralMinutesWalked(WalkPageDto walkPageDto)
        {
            // Rounds up to whole minutes. 61 seconds gives 2 minutes, exactly 60 seconds gives 1
            // minute with the singular unit, and a zero-length walk gives 0 with the plural unit.
            var minutesWalked = (int)Math.Ceiling((walkPageDto.EndedAt - walkPageDto.StartedAt).TotalMinutes);
            
            return $"{minutesWalked} {(minutesWalked == 1 ? CommonResources.UnitMinuteContractedSingular : CommonResources.UnitMinuteContractedPlural)}".ToUpper();
        }

        private void SetMapProperties(IReadOnlyCollection<GeoPoint> waypoints)
        {
            // The span is computed from a list copy of the waypoints with a factor of 0.75.
            // Waypoints is set after MapSpan.
            MapSpan = _locationPointCalculator.GetMapSpanOfCompleteRoute(waypoints.ToList(), 0.75);
            Waypoints = waypoints;
        }

        /// <summary>
        /// The refresh indicator is cleared whatever the load result. LoadView itself sets Complete
        /// or Failed.
        /// </summary>
        private async Task RefreshWalk()
        {
            await LoadView();
            IsPullToRefreshing = false;
        }

        /// <summary>
        /// Nothing is deleted unless the user confirms. A successful delete returns to the root
        /// with a reload. A failed delete shows an alert and leaves the page open.
        /// </summary>
        private async Task DeleteWalk()
        {
            var userConfirmed = await _dialogs.DisplayAlert(
                LocationResources.DeleteWalkPromptTitle,
                LocationResources.DeleteWalkPromptMessage,
                LocationResources.DeleteWalkPromptConfirm,
                CommonResources.DialogCancel);

            if (userConfirmed)
            {
                var deleteResult = await _locationClientApi.DeleteWalk(_dog.Id, _walkStartedAt);

                if (deleteResult.Succeeded)
                {
                    await PopBackToRoot(true);
                }
                else
                {
                    await _dialogs.DisplayAlert(
                        LocationResources.DeleteFailedAlertTitle,
                        LocationResources.DeleteFailedAlertContent,
                        CommonResources.DialogCancel);
                }
            }
        }
    }
}
