/*
 * Shows a dog's total distance on the summary screen. InitialiseData can clear the distance cache,
 * then reads the preferred unit, and LoadTotal fetches the dog's monitor and the cached total for
 * the filter's date range. The result becomes one of several panel states: server failure,
 * unsupported first-model monitor, no monitor attached, or a rounded figure with a singular or
 * plural unit label that is revealed after a short delay. A cancellation token tied to dog changes
 * stops later steps from overwriting the panel once another dog is chosen.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.Domain;
using AlviVel.Common.Extensions;
using AlviVel.Common.Logging;
using AlviVel.Common.Monitors;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.UI.Services.Activity;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.Filters;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using Math = System.Math;
using CommonRes = AlviVel.Mobile.UI.Resources.CommonResources;

namespace AlviVel.Mobile.UI.ViewModels.Summary.TotalDistance
{
    public class DistanceSummaryPanelViewModel : SummaryPanelViewModel, IResettablePanel
    {
        private readonly IDataFilterBuilder _dataFilterBuilder;
        private readonly IDistanceUnitService _distanceUnitService;
        private readonly ILogger _logger;
        private readonly ITotalDistanceCache _totalDistanceCache;
        private readonly IDogMonitorService _dogMonitorService;
        /// <summary>
        /// Kilometre until InitialiseData reads the user's setting; it is used both for the
        /// conversion and for choosing the unit label.
        /// </summary>
        private DistanceUnit _preferredUnit;
        private Maybe<Dog> _currentDogMaybe = Maybe<Dog>.Nothing;

        public DistanceSummaryPanelViewModel(
            IDataFilterBuilder dataFilterBuilder,
            IDistanceUnitService distanceUnitService,
            IOpenUrlService openUrlService,
            ILogger logger,
            ITotalDistanceCache totalDistanceCache,
            IDogMonitorService dogMonitorService)
        {
            _dataFilterBuilder = dataFilterBuilder;
            _distanceUnitService = distanceUnitService;
            _logger = logger;
            _totalDistanceCache = totalDistanceCache;
            _dogMonitorService = dogMonitorService;
            // The URL service is captured only by this command and is not kept as a field.
            GetAAlviVelCommand = new BaseCommand(o => openUrlService.OnePageBuyJourney());
            _preferredUnit = DistanceUnit.Kilometre;
            DistanceUnitName = CommonRes.Kilometre;
        }

        private Maybe<DogMonitor> MaybeDogMonitor { get; set; }
        public bool MonitorLoaded { get; set; }

        public ICommand GetAAlviVelCommand { get; }

        public override string AutomationId => "SummaryTotalDistancePanel";

        public DistancePanelState State
        {
            get => GetField<DistancePanelState>();
            set => SetField(value);
        }

        public string DistanceUnitName
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public int RoundedDistance
        {
            get => GetField<int>();
            set => SetField(value);
        }

        /// <summary>
        /// Loading is shown only until a monitor has first been loaded; after that, a refresh keeps
        /// the previous state on screen instead of blanking it.
        /// </summary>
        public void ResetPanel()
        {
            if (!MonitorLoaded)
            {
                State = DistancePanelState.Loading;
            }
        }

        public override void SetLoading()
        {
            ResetPanel();
        }

        public override async Task InitialiseData(Dog dog, bool forceRefresh, CancellationTokenSource dogChangedCancellationTokenSource)
        {
            ResetPanel();

            try
            {
                if (forceRefresh)
                    await _totalDistanceCache.Invalidate();

                _preferredUnit = _distanceUnitService.GetDistanceUnit();
                _currentDogMaybe = dog.ToMaybe();
                await LoadTotal(_currentDogMaybe.Value, dogChangedCancellationTokenSource.Token);
            }
            catch (TaskCanceledException tex)
            {
                // Cancellation, such as the reveal delay being cut short by a dog change, is only
                // logged at debug level and leaves State as it was.
                _logger.Log(LogEntry.Debug(this, LogData.Create(tex)));
            }
            catch (Exception)
            {
                // Any other error from the cache, the monitor service or the unit service becomes
                // a server-failure state.
                State = DistancePanelState.ServerFail;
            }
        }

        private async Task LoadTotal(Dog dog, CancellationToken cancellationToken)
        {
            var maybeDogMonitorResult = await _dogMonitorService.GetMonitor(dog.Id);

            // A failed call and a missing result both count as a server failure; a result holding
            // an empty monitor still continues, and is treated below as no monitor attached.
            if (maybeDogMonitorResult.Failed || !maybeDogMonitorResult.Data.HasValue)
            {
                State = DistancePanelState.ServerFail;
                return;
            }

            MaybeDogMonitor = maybeDogMonitorResult.Data.Value;
            MonitorLoaded = true;

            // MonitorLoaded is set before this check, so even a cancelled load stops later resets
            // from showing Loading again.
            if (!cancellationToken.IsCancellationRequested)
            {
                // First-model monitors get their own state, and this is checked before any
                // distance is fetched.
                if (MaybeDogMonitor.HasValue && MaybeDogMonitor.Value.Monitor is RecognisedMonitor recognisedMonitor && recognisedMonitor.MonitorVersion.Model == Common.Shared.Enums.MonitorModelVersion.MonitorModelV1)
                {
                    State = DistancePanelState.InvalidMonitor;
                    return;
                }

                var dataFilter = _dataFilterBuilder.Build(_currentDogMaybe.Value, Maybe<int>.Nothing);
                var distanceResult = await _totalDistanceCache.Get(dataFilter.From, dataFilter.To.AddDays(1), _currentDogMaybe.Value.Id.ToId<Dog>());

                if (distanceResult.Failed)
                {
                    State = DistancePanelState.ServerFail;
                    return;
                }

                var distance = Distance.From(DistanceUnit.Metre, distanceResult.Data.Value.DistanceInMeters);

                // This is checked again because the cache call may have outlasted a dog change.
                if (!cancellationToken.IsCancellationRequested)
                {
                    // Only a dog with zero distance, no monitor and no activity data counts as
                    // having no monitor attached; a dog without a monitor that has past activity
                    // still shows its total.
                    if (distance.In(_preferredUnit).Equals(0) &&
                        MaybeDogMonitor == Maybe<DogMonitor>.Nothing &&
                        !distanceResult.Data.Value.HasActivityData)
                    {
                        State = DistancePanelState.NoMonitorAttached;
                        return;
                    }

                    var distanceInCorrectUnit = distance.In(_preferredUnit);
                    // Midpoints round away from zero: 2.5 gives 3, 1.5 gives 2 and 0.4 gives 0.
                    RoundedDistance = (int) Math.Round(distanceInCorrectUnit, MidpointRounding.AwayFromZero);

                    string unitText;
                    // The plural label is used for 0 and anything above 1, and the singular only
                    // for exactly 1: 0.4 km shows 0 with the plural label, and 1.2 km shows 1 with
                    // the singular one.
                    if (RoundedDistance > 1 || RoundedDistance == 0)
                        unitText = _preferredUnit.Equals(DistanceUnit.Kilometre) ? CommonRes.KilometrePlural : CommonRes.MilePlural;
                    else
                        unitText = _preferredUnit.Equals(DistanceUnit.Kilometre) ? CommonRes.KilometreFullWord : CommonRes.Mile;

                    DistanceUnitName = unitText.ToUpper();

                    await Animate(cancellationToken);
                }
            }

            ResetPanel();
        }

        /// <summary>
        /// Moves through two states 1300 ms apart so the view can reveal the figure; if the token
        /// is cancelled, the delay throws and the revealed state is never set.
        /// </summary>
        private async Task Animate(CancellationToken token)
        {
            State = DistancePanelState.SucceededAwaitingReveal;

            await Task.Delay(1300, token);

            State = DistancePanelState.SucceededRevealed;
        }
    }
}
