/*
 * Drives a dog's weight history screen. Modal pickers set the current or ideal weight, and
 * messenger messages (app lifecycle, dog profile, weight updates, dog selection, deletions,
 * background sync) keep the view in step. New weights are written through the SDK and appended to
 * the local weight series. The displayed values are then recomputed from `_dog`, `WeightHistory`
 * and `CurrentWeightUnit`: the out-of-date flag, the swim lane width, weeks until the ideal weight
 * and the feedback button. Each modal flow subscribes to its result message before the modal is
 * pushed and drops that subscription once a message arrives.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Interfaces.Support;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Common.UpdateTracking;
using AlviVel.Mobile.Extensions;
using AlviVel.Mobile.Facades.Dogs;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.Services.Awards.Triggers;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.LegacyIotHub;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.ViewModels;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using AlviVel.Sdk.Parts.Deprecated;
using AlviVel.Sdk.Subscriptions;
using Xamarin.Forms;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight
{
    using Weight = AlviVel.Common.UnitOfMeasure.Weight;
    using WeightUnit = AlviVel.Common.UnitOfMeasure.WeightUnit;
    using LegacyWeightUnit = AlviVel.Common.Legacy.Enums.WeightUnit;
    using Dog = AlviVel.Common.Domain.Dog;

    /// <summary>
    /// Adds the modal flows, the messaging and the derived display values to the weight-loading
    /// behaviour it inherits from `WeightBasePageModel`, which owns `_dog`, `WeightHistory` and the
    /// current unit.
    /// </summary>
    public class HistoryPageModel : WeightBasePageModel
    {
        /// <summary>
        /// Used only to load the initial dog from local storage when the app reports that it is
        /// ready.
        /// </summary>
        private readonly IDogFacade _dogFacade;
        /// <summary>
        /// Fired for the dog after a weight update succeeds through the SDK.
        /// </summary>
        private readonly WeightMeasurementTrigger _weightMeasurementTrigger;
        /// <summary>
        /// Fired for the dog after the ideal weight modal reports a change.
        /// </summary>
        private readonly IdealWeightTrigger _idealWeightTrigger;

        /// <summary>
        /// Holds the last width computed by `SwimLaneWidth` and is returned unchanged when the
        /// current inputs give no usable range; it starts at 0.
        /// </summary>
        private int _swimLaneWidth;
        
        /// <summary>
        /// Set when the newest weight is seven or more days old or there is no weight series;
        /// cleared after a weight change in the modal and after weights are loaded.
        /// </summary>
        public bool IsWeightOutOfDate
        {
            get { return GetField<bool>(); }
            set { SetField(value); }
        }
        
        public ICommand ShowWeightSelectorModalCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public ICommand ShowSetIdealWeightModalCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public ICommand RefreshDogWeightsCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }

        public ICommand ShowCurrentWeightFeedbackCommand
        {
            get { return GetField<ICommand>(); }
            set { SetField(value); }
        }
        
        /// <summary>
        /// Guards against overlapping reloads: a second refresh while one is running returns at
        /// once instead of queuing.
        /// </summary>
        private bool _isReloadingResources = false;
        /// <summary>
        /// Pull-to-refresh passes true, which is forwarded as the second argument to `RefreshDogs`.
        /// </summary>
        private async Task ReloadResources(bool pullToRefresh = false)
        {
            // The flag is checked and set before the first await, so on the UI thread no second
            // call can get past it.
            if (_isReloadingResources) return;
            _isReloadingResources = true;
            IsRefreshing = true;
            try
            {
                await _dogSelectorPageModel.RefreshDogs(true, pullToRefresh);
            }
            finally
            {
                // Reset in `finally` so that a failing refresh still clears the spinner and allows
                // later refreshes.
                _isReloadingResources = false;
                IsRefreshing = false;
            }
        }
        
        // Weight picker
        public async Task SelectWeight(bool showExistingWeight = true, bool useAverageBreedWeightIfZero = true)
        {
            // With no dog loaded, the call does nothing.
            if(_dog != null)
            {
                var weightSelectorPageModel = new WeightSelectorPageModel();
                // The picker is seeded from the dog's breed and its current weight and unit; the
                // command path passes `showExistingWeight` as false.
                weightSelectorPageModel.Init(_dog, _dog.DogBreed, _dog.Weight, _dog.WeightUnit, 
                    showExistingWeight, useAverageBreedWeightIfZero);
                GetPageFromCache(weightSelectorPageModel);
                // The subscription is made before the modal is pushed, so the result message
                // cannot arrive before anyone is listening.
                _messenger.Subscribe<DogWeightModalMessage>(this, (s, m) =>
                {
                    // The work is posted to the main thread so the messenger callback returns straight
                    // away. Its exceptions are logged inside the handler.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => await HandleDogWeightModalMessage(s, m));
                });
                await PushModalPageFromCacheAsync<WeightSelectorNavigationPageModel>();
            }
        }

        /// <summary>
        /// Handles one result from the weight picker. A weight is applied only if the message is
        /// for the current dog and reports `Changed`; the legacy unit is converted to the common
        /// unit before the `Weight` value is built.
        /// </summary>
        private async Task HandleDogWeightModalMessage(object sender, DogWeightModalMessage dogWeightModalMessage)
        {
            try
            {
                if (dogWeightModalMessage.Dog.Equals(_dog) && dogWeightModalMessage.Result == DogWeightModalMessage.Status.Changed)
                {
                    var weightUnit = WeightHelper.ConvertLegacyWeightUnitToCommon(dogWeightModalMessage.Unit);
                    var newWeight = Weight.From(weightUnit, dogWeightModalMessage.Weight);
                    // `UpdateDogWeight` is inherited; the out-of-date flag is cleared only after
                    // it completes without throwing.
                    await UpdateDogWeight(newWeight, weightUnit);
                    IsWeightOutOfDate = false;
                }
            }
            catch (Exception ex)
            {
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
            }
            finally
            {
                // The subscription is removed in `finally`, so it lasts for one message: a cancel,
                // a message for another dog or a failure all end it, and the next picker opening
                // subscribes again.
                _messenger?.Unsubscribe<DogWeightModalMessage>(this);
            }
        }
        
        // Ideal weight

        private async Task SetIdealWeight()
        {
            // Follows the same subscribe-then-push pattern as the weight picker. It also sets an
            // application state flag, which is not reset in this class.
            if(_dog != null)
            {
                var idealWeightPageModel = new IdealWeightEditPageModel();
                idealWeightPageModel.Init(_dog);
                GetPageFromCache(idealWeightPageModel);
                _messenger.Subscribe<DogIdealWeightModalMessage>(this, HandleDogIdealWeightModalMessage);
                _state.IsBodyConditionInIdealWeightFlow = true;
                await PushModalPageFromCacheAsync<IdealWeightNavigationPageModel>();
            }
        }
		
        /// <summary>
        /// Applies the ideal weight modal's result to `_dog`, rebuilds the domain dog to refresh
        /// the bound values, saves offline, fires the ideal weight trigger, recomputes dependent
        /// items and broadcasts a profile change. It ends by unsubscribing whatever the result was.
        /// </summary>
        private async void HandleDogIdealWeightModalMessage(object sender, DogIdealWeightModalMessage dogIdealWeightModalMessage)
        {
            if (dogIdealWeightModalMessage.Dog.Equals(_dog) && dogIdealWeightModalMessage.Result == DogIdealWeightModalMessage.Status.Changed)
            {
                // The stored weight is converted using the old unit before the unit is
                // overwritten; swapping these steps would convert in the wrong direction. For
                // example, 10 stored as kilograms becomes about 22.05 pounds.
                if (dogIdealWeightModalMessage.HasWeightUnitChanged)
                {
                    /* We convert the dog weight to the new unit because this controls what
                     * is shown on the home screen and weight box (last recording weight) */
                    _dog.Weight = _dog.WeightUnit_Common == WeightUnit.Kilogram
                        ? Weight.From(WeightUnit.Kilogram, _dog.Weight).In(WeightUnit.Pound)
                        : Weight.From(WeightUnit.Pound, _dog.Weight).In(WeightUnit.Kilogram);
                    
                    _dog.WeightUnit = dogIdealWeightModalMessage.IdealWeightUnit == WeightUnit.Kilogram
                        ? LegacyWeightUnit.Kilogram
                        : LegacyWeightUnit.Pound;
                }
                
                var today = DateNowInTimeZone(DogsTimeZone(_dog));
                _dog.IdealWeightKg = dogIdealWeightModalMessage.IdealWeightKg;
                
                // Today's date is taken in the dog's time zone; clearing the ideal weight resets
                // the date to `Date.Undefined` and the initial weight to 0.
                _dog.IdealWeightSetAtDate = dogIdealWeightModalMessage.IsIdealWeightSet
                    ? today
                    : Date.Undefined;

                _dog.ProportionalWeeklyChange = dogIdealWeightModalMessage.ProportionalWeeklyChange;
                _dog.InitialWeightKg = dogIdealWeightModalMessage.IsIdealWeightSet ? dogIdealWeightModalMessage.InitialWeightKg : 0.0;
                
                var updatedDog = GetDomainDog(_dog);
                CurrentWeightUnit = updatedDog.Settings.WeightUnit;
                CurrentWeight = updatedDog.Weight;
                IsIdealWeightSet = updatedDog.IdealWeight.HasValue;
                // Both ideal weight values shown are converted to the dog's current display unit
                // and fall back to 0.0 when no ideal weight is set.
                IdealWeightValue = IsIdealWeightSet ? updatedDog.IdealWeight.Value.Weight.In(CurrentWeightUnit) : 0.0;
                IdealWeightAbsoluteWeeklyWeightChange = IsIdealWeightSet ? updatedDog.IdealWeight.Value.AbsoluteWeeklyWeightChange.In(CurrentWeightUnit) : 0.0;
                
                await SaveDogOffline();
                // The trigger is fired for the message's dog id; that dog has already passed the
                // `Equals` check against `_dog` above.
                await _idealWeightTrigger.ManualTriggerForDogs(dogIdealWeightModalMessage.Dog.Id.ToSingleItemEnumerable());
                ModifyItemsDependentOnWeightHistory(updatedDog, WeightHistory);
                _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Changed));
            }
            
            _messenger?.Unsubscribe<DogIdealWeightModalMessage>(this);
        }
        
        /// <summary>
        /// Selecting an occurrence row opens its detail page with a fresh series view model built
        /// from the current series. The selection is then reset to null so the same row can be
        /// tapped again. Non-occurrence items stay selected and open nothing.
        /// </summary>
        public IDogWeightHistoryViewModel SelectedWeightOccurrence
        {
            get { return GetField<IDogWeightHistoryViewModel>(); }
            set
            {
                if (SetField(value))
                {
                    if (value is DogWeightOccurrenceViewModel weightOccurrenceViewModel)
                    {
                        var domainDog = GetDomainDog(_dog);
                        var weightHistory = new DogWeightSeriesViewModel(domainDog, WeightHistory.WeightSeries, 
                            CurrentWeightUnit, _timeZoneProvider, _timeNow);
                        // The push is not awaited, and the detail page model is initialised with
                        // the occurrence's entry date once it is resolved.
                        PushPageFromCacheAsync<DetailPageModel>(async model =>
                        {
                            await model.Init(IsIdealWeightSet, _dog, weightOccurrenceViewModel.EntryDate, 
                                weightHistory);
                        });
                        // Clears the selection without going back through this setter's navigation
                        // logic.
                        SetField<IDogWeightHistoryViewModel>(null);
                    }
                }
            }
        }
        
        /// <summary>
        /// Any change here or to the two properties below also raises a change for `SwimLaneWidth`,
        /// which is computed from them.
        /// </summary>
        public double DisplayCentreWeightInCurrentUnit
        {
            get { return GetField<double>(); }
            set
            {
                SetField(value);
                OnPropertyChanged("SwimLaneWidth");
            }
        }

        public double DisplayFullScaleWeightDifferenceInCurrentUnit
        {
            get { return GetField<double>(); }
            set
            {
                SetField(value);
                OnPropertyChanged("SwimLaneWidth");
            }
        }

        /// <summary>
        /// The lane covers twice the weekly ideal weight change. The display range is centre ±
        /// full-scale difference. `ScaleDataHelper.ScaleDataRange` maps the point lying the lane's
        /// span above the range minimum onto widths from 31 to the page width minus 31; the result
        /// is truncated to an int, then 31 is subtracted. For example, a weekly change of 0.5, a
        /// centre of 20 and a difference of 2 give the range 18–22 and the point 19.0.
        /// </summary>
        public int SwimLaneWidth
        {
            get
            {
                var absoluteWeeklyChangeInCurrentUnit = IdealWeightAbsoluteWeeklyWeightChange;
                var fullScaleWeightDifference = 2.0 * absoluteWeeklyChangeInCurrentUnit;

                // When there is no ideal weekly change, or the range is empty, the last computed
                // value is returned and not recalculated.
                if (fullScaleWeightDifference > 0)
                {
                    var displayCentreWeight = DisplayCentreWeightInCurrentUnit;
                    var minScale = displayCentreWeight - DisplayFullScaleWeightDifferenceInCurrentUnit;
                    var maxScale = displayCentreWeight + DisplayFullScaleWeightDifferenceInCurrentUnit;
                    
                    if (maxScale > minScale)
                    {
                        var barMinWidth = 31;
                        var barMaxWidth = Application.Current.MainPage.Width - 21.0 - 10.0;
                        
                        var swimlaneWidthUnBounded = (int) ScaleDataHelper.ScaleDataRange(minScale, maxScale, barMinWidth, barMaxWidth,
                            fullScaleWeightDifference + minScale) - barMinWidth;
                            
                        _swimLaneWidth = swimlaneWidthUnBounded;
                    }
                }

                return _swimLaneWidth; 
            }
        }

        public int WeeksUntilIdealWeight
        {
            get { return GetField<int>(); }
            set { SetField(value); }
        }

        public double IdealWeightAbsoluteWeeklyWeightChange
        {
            get { return GetField<double>(); }
            set
            {
                SetField(value);
                OnPropertyChanged("SwimLaneWidth");
            }
        }
        
        /// <summary>
        /// True only when a history exists and its display list has at least one item.
        /// </summary>
        public bool HasLocalWeightData => (WeightHistory != null && WeightHistory.CurrentWeightHistoryList.Any());
        
        /// <summary>
        /// Sets `WeeksUntilIdealWeight` to 0 when there is no ideal weight, no recorded weight, or
        /// the predicted on-track weight is within one week's change. Otherwise it takes the day
        /// count `NumberOfDaysSince` gives between the target date and today and divides it by 7
        /// with integer division: 20 days gives 2 and 6 days gives 0.
        /// </summary>
        private void UpdateWeeksToGoStatus(Dog domainDog, WeightSeries dogWeightSeries)
        {
            if (!domainDog.IdealWeight.HasValue)
            {
                WeeksUntilIdealWeight = 0;
                return;
            }

            // The time zone here comes from the domain dog's settings, while the current date
            // below uses `DogsTimeZone(_dog)`.
            var tzi = _timeZoneProvider.CreateTimeZoneInfo(domainDog.Settings.TimeZoneName.Value);
            
            // Reduces the series to the last weight of each local day and takes the newest day.
            var lastRecordedWeight = dogWeightSeries.LastWeightInEachDay(tzi).OrderByDescending(x => x.Key)
                .FirstOrDefault();

            if (lastRecordedWeight == null)
            {
                WeeksUntilIdealWeight = 0;
                return;
            }
            
            var currentDateTimeInDogZone = DateNowInTimeZone(DogsTimeZone(_dog));

            var currentIdealEstimateForDog = domainDog.IdealWeight.Value.PredictedCurrentWeightIfOnTrackFromLastMeasurement(
                lastRecordedWeight.Value, lastRecordedWeight.Key, currentDateTimeInDogZone);
            
            var daysRemainingFromLastWeightForIdeal = domainDog.IdealWeight.Value
                .TargetDateForIdealWeightBasedOnLastMeasurement(lastRecordedWeight.Value, lastRecordedWeight.Key)
                .NumberOfDaysSince(_timeNow.DateNow(tzi));
            
            if (domainDog.IdealWeight.Value.CurrentWeightIsWithinOneWeeksChange(currentIdealEstimateForDog))
            {
                WeeksUntilIdealWeight = 0;
                return;
            }
            WeeksUntilIdealWeight = daysRemainingFromLastWeightForIdeal / 7;
        }
        
        /// <summary>
        /// The parameterless constructor resolves every dependency from the IoC container and
        /// forwards them to the main constructor.
        /// </summary>
        public HistoryPageModel() : this(
                AlviVelIoC.Resolve<IApplicationState>(),
                AlviVelIoC.Resolve<ITimeNow>(),
                AlviVelIoC.Resolve<ITimeZoneProvider>(),
                AlviVelIoC.Resolve<IPlatformTimeZone>(),
                AlviVelIoC.Resolve<IMessenger>(),
                AlviVelIoC.Resolve<DogSelectorPageModel>(),
                AlviVelIoC.Resolve<IDogFacade>(),
                AlviVelIoC.Resolve<IAlviVelDatabase>(),
                AlviVelIoC.Resolve<IValvoLiodk>(),
                AlviVelIoC.Resolve<WeightMeasurementTrigger>(),
                AlviVelIoC.Resolve<IConnectivity>(),
                AlviVelIoC.Resolve<ILogger>(),
                AlviVelIoC.Resolve<IAlertDialogs>(),
                AlviVelIoC.Resolve<ISQLiteProvider>(),
                AlviVelIoC.Resolve<ILegacyIoTHubUploader>(),
                AlviVelIoC.Resolve<IdealWeightTrigger>(),
                AlviVelIoC.Resolve<AlviVel.Common.Interfaces.Mapping.IMap>()
            )
      { }
      
        /// <summary>
        /// Stores the dependencies, creates the commands and subscribes to messages. Every
        /// subscription is keyed to this instance; `Dispose` removes only the `DogProfileMessage`
        /// one.
        /// </summary>
        public HistoryPageModel(
            IApplicationState state,
            ITimeNow timeNow,
            ITimeZoneProvider timeZoneProvider,
            IPlatformTimeZone platformTimeZone,
            IMessenger messenger,
            DogSelectorPageModel dogSelectorPageModel,
            IDogFacade dogFacade,
            IAlviVelDatabase alviVelDatabase,
            IValvoLiodk valvoLiodk,
            WeightMeasurementTrigger weightMeasurementTrigger,
            IConnectivity connectivity,
            ILogger logger, 
            IAlertDialogs alertDialogs,
            ISQLiteProvider sqLiteProvider,
            ILegacyIoTHubUploader legacyIoTHubUploader,
            IdealWeightTrigger idealWeightTrigger,
            IMap mapper
        ) : base(
            state,
            timeNow,
            timeZoneProvider,
            platformTimeZone,
            messenger,
            dogSelectorPageModel,
            alviVelDatabase,
            valvoLiodk,
            connectivity,
            logger,
            alertDialogs,
            sqLiteProvider,
            legacyIoTHubUploader,
            mapper)
        {
            _timeNow = timeNow;
            _timeZoneProvider = timeZoneProvider;
            _messenger = messenger;
            _dogFacade = dogFacade;
            _weightMeasurementTrigger = weightMeasurementTrigger;
            _idealWeightTrigger = idealWeightTrigger;

            // The weight picker opened from the command starts without showing the existing
            // weight.
            ShowWeightSelectorModalCommand = BaseCommand.FromTask(f => SelectWeight(false));
            ShowSetIdealWeightModalCommand = BaseCommand.FromTask(f => SetIdealWeight());
            RefreshDogWeightsCommand = BaseCommand.FromTask(f => ReloadResources(true));
            ShowCurrentWeightFeedbackCommand = BaseCommand.FromTask(t => ShowCurrentWeightFeedback());

            _messenger.Subscribe<AppLifecycleMessage>(this, async (s, m) => await HandleAppLifecycleMessage(m));
            _messenger.Subscribe<DogProfileMessage>(this, async (s, m) => await HandleDogProfileMessage(m));
            _messenger.Subscribe<UpdatedDogWeightMessage>(this, async (s, m) => await HandleWeightMessage(s, m));
            _messenger.Subscribe<DogSelectedMessage>(this, async (s, m) => await HandleDogSelectedMessage(m));
            _messenger.Subscribe<OccurrenceDeletedMessage>(this, HandleOccurrenceDeleteMessage);
            
            // Background sync of a weight arrives as this private message, which reloads the
            // selected dog's weights through the inherited loader.
            _messenger.Subscribe<ExecuteSelectedDogWeightUpdate>(this, async (s, m) => await GetWeightsForSelectedDog());
        }

        /// <summary>
        /// When the app reports that it is ready and an initial dog id other than `Guid.Empty`
        /// exists, that dog is loaded from local storage. If a user is signed in, a weight update
        /// subscription is then registered for every dog the SDK returns, with callbacks delivered
        /// on the main thread.
        /// </summary>
        private async Task HandleAppLifecycleMessage(AppLifecycleMessage message)
        {
            if (message.Result == AppLifecycleMessage.Status.Ready)
            {
                var initialDog = _dogSelectorPageModel?.InitialDogId;
                if (initialDog is Guid dogId && dogId != Guid.Empty)
                {
                    _dog = await _dogFacade.GetDogByIdFromLocal(dogId);
                    
                    if (_state.UserId != Guid.Empty)
                    {
                        var dogsResult = await _valvoLiodk.Dogs.Get();
                        if (dogsResult.Succeeded)
                        {
                            foreach (var dog in dogsResult.Data.Value)
                            {
                                _valvoLiodk.Dogs
                                    .Subscribe(DogSubscription.WeightUpdate(this, dog))
                                    .SubscribeOnMainThread(OnBackgroundSyncOfWeight);        
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only when the synced dog is the one currently selected; updates for other dogs
        /// are dropped.
        /// </summary>
        private void OnBackgroundSyncOfWeight(AlviVel.Sdk.Subscriptions.Subscription subscription)
        {
            var currentDog = _dogSelectorPageModel?.SelectedDog;
            if (currentDog != null)
            {
                if (subscription.Id == currentDog.Id)
                {
                    _messenger.Send(new ExecuteSelectedDogWeightUpdate());
                }
            }
        }

        private async Task HandleWeightMessage(object sender, UpdatedDogWeightMessage message)
        {
            if (!HasDogSelected)
            {
                return;
            }
            
            if (!(sender is DetailPageModel))       // If occurrence updates has already been handled by detail page, no need to do it again in this viewmodel
            {
                await UpdateDogWeightOccurrence(message.Weight, message.WeightUnit);
            }
        }
        
        /// <summary>
        /// Removes every series entry whose local date in the dog's time zone equals the requested
        /// date, so two weights recorded on the same day are both removed.
        /// </summary>
        private void HandleOccurrenceDeleteMessage(object sender, OccurrenceDeletedMessage message)
        {
            var domainDog = GetDomainDog(_dog);

            var tzi = _timeZoneProvider.CreateTimeZoneInfo(domainDog.Settings.TimeZoneName.Value);
            
            var occurrenceToDelete = WeightHistory.WeightSeries.Where(x => x.Key.ToLocalTime(tzi).Date == message.RequestedDate).ToList();
            WeightHistory.RemoveWeightOccurrence(occurrenceToDelete);
        }
        
        private async Task UpdateDogWeightOccurrence(double weight, LegacyWeightUnit weightUnit)
        {
            //We have to modify the weight on the dogViewModel or it will overwrite it by setting it back to the original weight
            _dog.Weight = weight;
            _dog.WeightUnit = weightUnit;

            var domainDog = GetDomainDog(_dog);

            // The SDK update callback records the dog's weight as its current weight. The work
            // after it runs only when the update succeeds; a failed update leaves the history
            // unchanged.
            var updateResult = await _valvoLiodk.Dogs.Update(domainDog, (dog, trackingUpdater) =>
                new Result<Update<Dog>>(dog.UpdateCurrentWeight(dog.Weight, trackingUpdater)));

            if (updateResult.Succeeded)
            {
                await _weightMeasurementTrigger.ManualTriggerForDogs(domainDog.Id.ToSingleItemEnumerable());

                _messenger.Send(new OccurrenceMessage(), this);
                
                // Creates an empty series when none exists yet, so the first weight has somewhere
                // to go.
                if(WeightHistory == null)
                {
                    WeightHistory = new DogWeightSeriesViewModel(domainDog, new WeightSeries(new TimeSeries<Weight, Occurrence<Weight>>()), CurrentWeightUnit,
                        _timeZoneProvider, _timeNow);
                }
                
                // The occurrence uses the time of the single property update returned by the SDK
                // and the inherited `CurrentWeight`. `Single` throws unless exactly one property
                // update is present.
                var weightOccurrence = new Occurrence<Weight>(updateResult.Data.Value.PropertyUpdates.Single().Occurrence.Time, CurrentWeight);
                WeightHistory.AddWeightOccurrence(weightOccurrence);
                ModifyItemsDependentOnWeightHistory(domainDog, WeightHistory);

                // The newest item comes first in the display list; feedback and the change warning
                // are shown only when that item is a weight occurrence.
                if (WeightHistory.CurrentWeightHistoryList.First() is DogWeightOccurrenceViewModel newestOccurrence)
                {
                    await ShowWeightFeedback(newestOccurrence);
                    await ShowWeightChangeWarning(domainDog);
                }
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _messenger?.Unsubscribe<DogProfileMessage>(this);
        }

        /// <summary>
        /// Private signal used to move a background sync callback onto the messenger-driven reload
        /// path.
        /// </summary>
        private class ExecuteSelectedDogWeightUpdate : IMessage
        {
        }
                
        /// <summary>
        /// Base hook override: clears the weeks-to-go count before the selected dog's weights are
        /// loaded.
        /// </summary>
        protected override void ActionsBeforeLoadingWeightsForSelectedDog()
        {
            WeeksUntilIdealWeight = 0;
        }

        protected override void ActionsAfterLoadingWeightsForSelectedDog()
        {
            IsWeightOutOfDate = false;
        }

        /// <summary>
        /// Recomputes every value that depends on the weight series. The weekly change is set even
        /// when there is no history. Weights are out of date when no dog is selected, when the
        /// series is empty, or from seven days after the newest entry's local date: a weight
        /// recorded on day 1 is flagged from day 8. The display range values fall back to 0.0. The
        /// feedback button follows the newest list item.
        /// </summary>
        protected override void ModifyItemsDependentOnWeightHistory(Dog domainDog, DogWeightSeriesViewModel weightHistory)
        {
            if (domainDog == null)
            {
                return;
            }
            
            // Set before the history null check so the swim lane still updates for a dog with no
            // history.
            IdealWeightAbsoluteWeeklyWeightChange = domainDog.IdealWeight.HasValue ?  domainDog.IdealWeight.Value.AbsoluteWeeklyWeightChange.In(CurrentWeightUnit) : 0.0;        
            
            if(weightHistory == null)
            {
                return;
            }
            
            if (HasDogSelected && WeightHistory.WeightSeries.Any())
            {
                var tzi = DogsTimeZone(_dog);
                var timeNow = DateNowInTimeZone(tzi);

                var lastWeightOccurrence = WeightHistory.WeightSeries.LastOrDefault();
                if (lastWeightOccurrence != null)
                {
                    IsWeightOutOfDate = timeNow >= lastWeightOccurrence.Key.ToLocalTime(tzi).Date.AddDays(7);
                }
            }
            else
            {
                IsWeightOutOfDate = true;
            }

            DisplayCentreWeightInCurrentUnit = weightHistory?.DisplayCentreWeight?.In(CurrentWeightUnit) ?? 0.0;                                   
            DisplayFullScaleWeightDifferenceInCurrentUnit = weightHistory?.DisplayFullScaleWeightDifference?.In(CurrentWeightUnit) ?? 0.0;

            UpdateWeeksToGoStatus(domainDog, weightHistory.WeightSeries);

            // Only a weight occurrence at the head of the list enables feedback; any other item,
            // or an empty list, hides the button.
            if (WeightHistory.CurrentWeightHistoryList.FirstOrDefault() is IDogWeightHistoryViewModel historyViewModel)
            {
                if (historyViewModel is DogWeightOccurrenceViewModel newestOccurrence)
                {
                    InitFeedbackButton(newestOccurrence);
                    return;
                }
            }
            
            HasFeedbackButton = false;
        }
        
        /// <summary>
        /// Expects a non-empty history list, because `First` throws when it is empty; it shows
        /// feedback only when the newest item is an occurrence.
        /// </summary>
        public async Task ShowCurrentWeightFeedback()
        {
            if (WeightHistory.CurrentWeightHistoryList.First() is DogWeightOccurrenceViewModel occurrence)
            {
                await ShowWeightFeedback(occurrence);
            }
        }
        
    }
}
