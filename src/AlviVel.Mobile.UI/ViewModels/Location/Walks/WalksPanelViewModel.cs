/*
 * Runs the walks panel. LoadWalksPanel fetches the dog's walk-history state and maps it to the
 * record, advert and walks-soon flags plus the month list. LoadMoreMonths appends older months to
 * that list when the list's remaining-items threshold command fires. LoadWalksPanel must run
 * first, because it stores the time zone that both month conversions use, and paging needs at
 * least one loaded month. WalksLoadingState tracks the first load, while LoadingMoreMonths keeps a
 * second paging request from starting while one is pending.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Monitors;
using AlviVel.Common.Shared.Monad;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks.Recording;
using AlviVel.Mobile.UI.Services.Location.Walks;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.ViewModels.Location.Walks.Models;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using static AlviVel.Maybe.MaybeSomethingNothingHelpers;

namespace AlviVel.Mobile.UI.ViewModels.Location.Walks
{
    public class WalksPanelViewModel : AlviVelPageModel, IWalksPanelViewModel
    {
        private readonly IModalService _modalService;
        private readonly ILocationClientApi _locationClientApi;
        private readonly IWalksModelConverter _walksModelConverter;
        private TimeZoneInfo _dogsTimeZoneInfo;

        public WalksPanelViewModel(
            IModalService modalService,
            ILocationClientApi locationClientApi,
            IWalksModelConverter walksModelConverter
        )
        {
            _modalService = modalService;
            _locationClientApi = locationClientApi;
            _walksModelConverter = walksModelConverter;
            OpenRecordWalksAdvertCommand = new BaseCommand((_) => OpenRecordWalksAdvert());
            RemainingItemsThresholdCommand = new BaseCommand(async (_) => { await LoadMoreMonths(); });
            Months = new FastObservableCollection<MonthOfWalksViewModel>();
        }

        public async Task LoadMoreMonths()
        {
            // Returns early when there is no month to page from, such as after a no-walks state or
            // a failed load, or while an earlier request is still awaiting.
            var monthsExist = Months.Any();
            if (!monthsExist || LoadingMoreMonths)
            {
                return;
            }
            
            LoadingMoreMonths = true;

            // The last item is the anchor: its DogId and Date are sent to ask for months older
            // than it.
            MonthOfWalksModel lastMonth = Months.Last().Month;
            
            var resultOfGettingPreviousMonths = 
                await _locationClientApi.GetMonthsOlderThan(lastMonth.DogId, lastMonth.Date);

            // On failure or an empty result nothing is appended. The flag below is still cleared,
            // so the next threshold event asks again.
            if (resultOfGettingPreviousMonths.Succeeded)
            {
                var monthViewModels =
                    _walksModelConverter.ConvertMonths(lastMonth.DogId, resultOfGettingPreviousMonths.Data.Value, _dogsTimeZoneInfo);
            
                if (monthViewModels.Any())
                {
                    Months.AddRange(monthViewModels);
                }
            }

            LoadingMoreMonths = false;
        }

        public async Task LoadWalksPanel(Guid dogId, TimeZoneInfo dogsTimeZone, Maybe<DogMonitor> dogMonitor)
        {
            // Stored before the fetch, because GetWalksMonths here and later LoadMoreMonths calls
            // convert months in this zone.
            _dogsTimeZoneInfo = dogsTimeZone;
            WalksLoadingState = LoadingState.Loading;
            var resultOfWalkHistory = await _locationClientApi.GetWalkHistoryState(dogId);
            if (resultOfWalkHistory.Failed)
            {
                WalksLoadingState = LoadingState.Failed;
            }
            else
            {
                try
                {
                    // HasWalks sets canRecord from membership, turns off the advert and walks-soon
                    // flags, and converts the months. NoWalksRecorded takes its flags from the
                    // state and uses an empty list. Any other state throws, and the catch below
                    // turns that into Failed.
                    var (canRecord, showAdvert, showWalksSoon, months) = resultOfWalkHistory.Data.Value.WalkHistoryState switch
                        {
                            WalkHistoryState.HasWalks hasWalks => (
                                hasWalks.HasMembership,
                                false,
                                false,
                                GetWalksMonths(dogId, hasWalks)
                            ),
                            WalkHistoryState.NoWalksRecorded noWalks => (
                                noWalks.HasMembership,
                                noWalks.ShowWalksAdvert,
                                ShouldShowWalksSoon(dogMonitor, noWalks),
                                new FastObservableCollection<MonthOfWalksViewModel>()
                            ),
                            _ => throw new InvalidOperationException(
                                $"Unrecognised walk history state: {resultOfWalkHistory.Data.Value.WalkHistoryState}")
                        };

                    // The properties are assigned only after the switch succeeds, so a failure
                    // leaves their earlier values unchanged.
                    CanRecord = canRecord;
                    ShowAdvert = showAdvert;
                    ShowWalksSoon = showWalksSoon;
                    Months = months;
                    WalksLoadingState = LoadingState.Complete;
                }
                catch (Exception e)
                {
                    // Exceptions from the switch or month conversion are logged and reported as a
                    // failed load instead of escaping the command.
                    L.Log(Common.Logging.LogEntry.Error(this, Common.Logging.LogData.Create(e)));
                    WalksLoadingState = LoadingState.Failed;
                }
            }
        }
        
        /// <summary>
        /// For example, with membership and a Something monitor whose Monitor is a LocationMonitor,
        /// the result is true. With membership but Nothing, it is false. The &amp;&amp;
        /// short-circuits before Value is read.
        /// </summary>
        private static bool ShouldShowWalksSoon(Maybe<DogMonitor> dogMonitor, WalkHistoryState.NoWalksRecorded noWalks) =>
            noWalks.HasMembership && dogMonitor.IsSomething() && dogMonitor.Value.Monitor is LocationMonitor;

        private FastObservableCollection<MonthOfWalksViewModel> GetWalksMonths(Guid dogId, WalkHistoryState.HasWalks hasWalks)
        {
            var monthViewModels = _walksModelConverter.ConvertMonths(dogId, hasWalks.Months, _dogsTimeZoneInfo);
            if (monthViewModels.Any())
            {
                // Only the first month, in the converter's order, starts expanded. Its
                // MonthOfWalksViewModel may already hold walks or may fetch them.
                monthViewModels[0].IsExpanded = true;
            }
            
            return new FastObservableCollection<MonthOfWalksViewModel>(monthViewModels);
        }
        
        public bool ShowAdvert
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        
        public bool ShowWalksSoon
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        
        public bool CanRecord
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public FastObservableCollection<MonthOfWalksViewModel> Months
        {
            get => GetField<FastObservableCollection<MonthOfWalksViewModel>>();
            // LoadWalksPanel replaces the whole collection each time, while LoadMoreMonths appends
            // to whichever instance is current.
            private set => SetField(value);
        }

        public LoadingState WalksLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public bool LoadingMoreMonths
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand OpenRecordWalksAdvertCommand { get; }

        public ICommand RemainingItemsThresholdCommand { get; }

        /// <summary>
        /// Pushes the record-walks advert page modally, with a null argument and the flag set to
        /// true.
        /// </summary>
        private async Task OpenRecordWalksAdvert() =>
            await _modalService.Push<RecordWalksAdvertPageModel>(null, true);
    }
}
