/*
 * Backs one expandable month in the walks list and loads its walks lazily. The constructor marks
 * loading complete when the month already carries walks. ExpandCommand runs Expand, which toggles
 * expansion if walks are loaded. Otherwise Expand fetches them from the location API, converts
 * them using today's date in the dog's time zone, and stores them on the MonthOfWalksModel. Later
 * expands therefore only toggle.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Location.AppService.DataTransfer.Dtos.Walks.Lists;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Location.Walks;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.ViewModels.Location.Walks.Models;
using AlviVel.Xamvvm.Core;
using static AlviVel.Maybe.MaybeConversions;
using static AlviVel.Maybe.MaybeSomethingNothingHelpers;

namespace AlviVel.Mobile.UI.ViewModels.Location.Walks
{
    public class MonthOfWalksViewModel : BasePageModel
    {
        private readonly ILocationClientApi _locationClientApi;
        private readonly IWalksModelConverter _walksModelConverter;
        private readonly ITimeNow _timeNow;
        private readonly TimeZoneInfo _dogsTimeZone;
        
        public MonthOfWalksViewModel(
            ILocationClientApi locationClientApi,
            IWalksModelConverter walksModelConverter,
            ITimeNow timeNow,
            TimeZoneInfo dogsTimeZone,
            MonthOfWalksModel month
        )
        {
            _locationClientApi = locationClientApi;
            _walksModelConverter = walksModelConverter;
            _timeNow = timeNow;
            _dogsTimeZone = dogsTimeZone;
            Month = month;

            // When walks are Nothing, LoadingState keeps its default value until Expand starts a
            // fetch.
            if (month.Walks.IsSomething())
            {
                LoadingState = LoadingState.Complete;
            }
            
            ExpandCommand = new BaseCommand((_) => Expand());
        }

        public MonthOfWalksModel Month { get; }
        
        public bool IsExpanded
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public LoadingState LoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public ICommand ExpandCommand { get; }

        private async Task Expand()
        {
            var walksLoaded = Month.Walks.IsSomething();
            if (walksLoaded)
            {
                IsExpanded = !IsExpanded;
            }
            else
            {
                // Loading is shown and the month is opened before awaiting, so the expanded area
                // shows progress during the request.
                LoadingState = LoadingState.Loading;
                IsExpanded = true;
                var resultOfGetWalksForMonth = await
                    _locationClientApi.GetWalksForMonth(Month.DogId, Month.Date);
                // On failure Month.Walks stays Nothing and IsExpanded stays true. The next tap
                // fetches again instead of collapsing.
                if (resultOfGetWalksForMonth.Failed)
                {
                    LoadingState = LoadingState.Failed;
                }
                else
                {
                    // Assigning Walks on the shared model raises its change notification, and it
                    // makes later Expand calls take the toggle branch.
                    Month.Walks = _walksModelConverter.ConvertWalks(
                        resultOfGetWalksForMonth.Data.Value.ToMaybe(), 
                        _timeNow.DateNow(_dogsTimeZone), 
                        _dogsTimeZone
                    );
                    LoadingState = LoadingState.Complete;
                }
            }
        }
    }
}
