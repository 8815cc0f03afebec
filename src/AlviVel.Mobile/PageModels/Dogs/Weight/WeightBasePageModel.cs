/*
 * Base page model for the weight screens of the selected dog. Incoming messages drive two steps:
 * UpdateDog copies the dog's weight, unit, ideal weight, time zone and puppy status into bindable
 * properties, and GetWeightsForSelectedDog fetches the weight series from the dog's creation day
 * to now through _valvoLiodk.Dogs.Get and loads it into WeightHistory. Subclasses supply the
 * before-load and after-load hooks and ModifyItemsDependentOnWeightHistory, which is called after
 * each refresh of the dog or its history. UpdateDogWeight writes a new weight to the held dog, can
 * set a first baseline, saves it and broadcasts the change, and ShowWeightChangeWarning opens a
 * modal when the baseline warning applies. Most methods read the shared _dog field, so it has to
 * be set before a load starts.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Services.Connectivity;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.LegacyIotHub;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Services.UI;
using AlviVel.Mobile.ViewModels;
using AlviVel.Sdk;
using Microsoft.CSharp;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight
{
    public abstract class WeightBasePageModel : AlviVelPageModel
    {
        /// <summary>
        /// Its SelectedDog decides whether a freshly fetched series replaces the data inside an
        /// existing WeightHistory.
        /// </summary>
        protected DogSelectorPageModel _dogSelectorPageModel;
        protected IApplicationState _state;
        protected IPlatformTimeZone _platformTimeZone;
        protected ITimeNow _timeNow;
        protected ITimeZoneProvider _timeZoneProvider;
        /// <summary>
        /// Client-side dog whose weights are shown; null means no dog is selected, which
        /// HasDogSelected reports.
        /// </summary>
        protected Models.Dog _dog;
        protected IMessenger _messenger;
        protected IValvoLiodk _valvoLiodk;
        private IAlviVelDatabase _alviVelDatabase;

        /// <summary>
        /// Backing field for WeightHistory, kept outside GetField so the setter can compare
        /// references itself.
        /// </summary>
        private DogWeightSeriesViewModel _weightHistory;

        public bool HasDogSelected => _dog != null;

        public Common.UnitOfMeasure.Weight CurrentWeight
        {
            get => GetField<Common.UnitOfMeasure.Weight>();
            set
            {
                // SetField returning true means the value changed, so the derived
                // CurrentWeightValue is refreshed too.
                if (SetField(value))
                {
                    OnPropertyChanged(nameof(CurrentWeightValue));
                }
            }
        }

        public WeightUnit CurrentWeightUnit
        {
            get => GetField<Common.UnitOfMeasure.WeightUnit>();
            set
            {
                // A unit change re-raises CurrentWeightValue and pushes the new unit into any
                // existing history view model.
                if (SetField(value))
                {
                    OnPropertyChanged(nameof(CurrentWeightValue));
                    WeightHistory?.UpdateWeightUnit(value);
                }
            }
        }

        /// <summary>
        /// Weight expressed in the current unit, or 0 when weight or unit is null, as after
        /// UpdateDog(null) clears both.
        /// </summary>
        public double CurrentWeightValue
        {
            get
            {
                var currentWeight = CurrentWeight;
                var currentWeightUnit = CurrentWeightUnit;

                if (currentWeight == null || currentWeightUnit == null)
                {
                    return 0;
                }

                return currentWeight.In(currentWeightUnit);
            }
        }

        /// <summary>
        /// Gates the feedback button and feedback modal, and suppresses the weight change warning
        /// when true.
        /// </summary>
        public bool IsIdealWeightSet
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Ideal weight in the unit held when UpdateDog last ran, or 0 without one; a later unit
        /// change does not recompute it.
        /// </summary>
        public double IdealWeightValue
        {
            get => GetField<double>();
            set => SetField(value);
        }

        public bool IsRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Mirrors the Succeeded flag of the last fetch, or is set true after a local rebuild.
        /// </summary>
        public bool WeightHistoryRequestSuccessful
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public TimeZoneInfo DogTimeZoneInfo
        {
            get => GetField<TimeZoneInfo>();
            set => SetField(value);
        }

        public DogWeightSeriesViewModel WeightHistory
        {
            // PropertyChanged is raised only when a different instance is assigned.
            get => _weightHistory; set
            {
                if (_weightHistory != value)
                {
                    _weightHistory = value;
                    OnPropertyChanged(nameof(WeightHistory));
                }
            }
        }

        /// <summary>
        /// True when the dog is not yet adult on today's date in its own time zone, computed in
        /// UpdateDog.
        /// </summary>
        public bool DogIsPuppy
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Static, so subscribers hear every instance of every subclass; raised after each fetch
        /// that gets past the no-dog check.
        /// </summary>
        public static event EventHandler<EventArgs> DogWeightSeriesViewModelChanged;

        public bool HasFeedbackButton
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string FeedbackButtonImageFileName
        {
            get => GetField<string>();
            set => SetField(value);
        }

        /// <summary>
        /// Within this class the before-hook runs at the start of every GetWeightsForSelectedDog
        /// call, even with no dog, and in DogWeightOccurrenceLocally; the after-hook runs only from
        /// DogWeightOccurrenceLocally.
        /// </summary>
        protected abstract void ActionsBeforeLoadingWeightsForSelectedDog();
        protected abstract void ActionsAfterLoadingWeightsForSelectedDog();
        /// <summary>
        /// Called at the end of UpdateDog, DogWeightOccurrenceLocally and GetWeightsForSelectedDog;
        /// from UpdateDog the history passed can still be null.
        /// </summary>
        protected abstract void ModifyItemsDependentOnWeightHistory(Common.Domain.Dog domainDog,
            DogWeightSeriesViewModel weightHistory);

        protected async Task HandleDogProfileMessage(DogProfileMessage dogProfileMessage)
        {
            // Messages about another dog, without a dog, or arriving while none is held are
            // ignored.
            if (dogProfileMessage.Dog != null && dogProfileMessage.Dog.Id == _dog?.Id)
            {
                switch (dogProfileMessage.Result)
                {
                    // After Done the history is rebuilt locally from CurrentWeight, which
                    // UpdateDog has just set, instead of being fetched.
                    case DogProfileMessage.Status.Done:
                        await UpdateDog(dogProfileMessage.Dog);
                        await DogWeightOccurrenceLocally(dogProfileMessage);
                        break;
                    case DogProfileMessage.Status.Changed:
                        await UpdateDog(dogProfileMessage.Dog);
                        break;
                    case DogProfileMessage.Status.UpdatedFromServer:
                        // This comparison must run before UpdateDog replaces _dog; a weight or
                        // unit differing from the held dog triggers a refetch.
                        if (dogProfileMessage.Dog.WeightUnit != _dog?.WeightUnit ||
                            dogProfileMessage.Dog.Weight != _dog?.Weight)
                        {
                            await GetWeightsForSelectedDog();
                        }

                        await UpdateDog(dogProfileMessage.Dog);
                        break;
                    case DogProfileMessage.Status.Removed:
                        // With _dog cleared, the following fetch returns early, so it only runs
                        // the before-hook and resets the busy flags.
                        await UpdateDog(null);
                        await GetWeightsForSelectedDog();
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the history with a single occurrence on a worker thread, creating an empty
        /// series view model first if none exists.
        /// </summary>
        private async Task DogWeightOccurrenceLocally(DogProfileMessage dogMessage)
        {
            await Task.Run(() =>
            {
                ActionsBeforeLoadingWeightsForSelectedDog();
                WeightHistory?.Clear();
                var domainDog = GetDomainDog(dogMessage.Dog);
                // The one occurrence is timestamped at the dog's creation time and carries the
                // current weight.
                var weight = new Occurrence<Common.UnitOfMeasure.Weight>(domainDog.Created.At, CurrentWeight);

                if (WeightHistory == null)
                {
                    WeightHistory =
                        new DogWeightSeriesViewModel(
                            domainDog,
                            new WeightSeries(new TimeSeries<Common.UnitOfMeasure.Weight, Occurrence<Common.UnitOfMeasure.Weight>>()),
                            CurrentWeightUnit, _timeZoneProvider, _timeNow);
                }

                WeightHistory.AddWeightOccurrence(weight);

                ModifyItemsDependentOnWeightHistory(domainDog, WeightHistory);

                // No network request is made here, so the result counts as successful.
                WeightHistoryRequestSuccessful = true;

                ActionsAfterLoadingWeightsForSelectedDog();
            });
        }

        protected async Task HandleDogSelectedMessage(DogSelectedMessage message)
        {
            if (message?.Dog == null)
            {
                return;
            }

            //Set dog because WeightsForSelectedDog runs on a different thread and data might be lost otherwise
            await UpdateDog(message.Dog);
            _dog = message.Dog;
            OnPropertyChanged(nameof(HasDogSelected));

            // Runs after _dog is set, since the fetch reads _dog to decide which dog to load.
            await GetWeightsForSelectedDog();
        }

        protected Date DateNowInTimeZone(TimeZoneInfo timeZoneInfo)
        {
            return _timeNow.DateNow(timeZoneInfo);
        }

        protected TimeZoneInfo DogsTimeZone(Models.Dog dog)
        {
            // Falls back to the platform zone when the dog is null or no zone can be built from
            // it.
            return dog?.GetTimeZoneInfo(_timeZoneProvider, L) ?? _platformTimeZone.PlatformTimeZone;
        }

        protected WeightBasePageModel(
            IApplicationState state,
            ITimeNow timeNow,
            ITimeZoneProvider timeZoneProvider,
            IPlatformTimeZone platformTimeZone,
            IMessenger messenger,
            DogSelectorPageModel dogSelectorPageModel,
            IAlviVelDatabase alviVelDatabase,
            IValvoLiodk valvoLiodk,
            IConnectivity connectivity,
            ILogger logger,
            IAlertDialogs alertDialogs,
            ISQLiteProvider sqLiteProvider,
            ILegacyIoTHubUploader legacyIoTHubUploader,
            IMap mapper
            ) : base(connectivity, logger, alertDialogs, timeNow, alviVelDatabase, sqLiteProvider, legacyIoTHubUploader, mapper)
        {
            _state = state;
            _timeNow = timeNow;
            _timeZoneProvider = timeZoneProvider;
            _platformTimeZone = platformTimeZone;
            _messenger = messenger;
            _dogSelectorPageModel = dogSelectorPageModel;
            _alviVelDatabase = alviVelDatabase;
            _valvoLiodk = valvoLiodk;
        }

        /// <summary>
        /// Runs on the thread pool, so property changes are raised off the main thread. Null clears
        /// the dog, unit and weight but leaves WeightHistory untouched.
        /// </summary>
        protected async Task UpdateDog(Models.Dog dog)
        {
            await Task.Run(() =>
            {
                if (dog == null)
                {
                    _dog = null;
                    CurrentWeightUnit = null;
                    CurrentWeight = null;
                }
                else
                {
                    _dog = dog;

                    var domainDog = GetDomainDog(_dog);

                    // The unit must be set before IdealWeightValue below, which converts into it.
                    CurrentWeightUnit = domainDog.Settings.WeightUnit;
                    CurrentWeight = domainDog.Weight;

                    DogTimeZoneInfo = DogsTimeZone(_dog);

                    WeightHistory?.UpdateDog(domainDog);

                    IsIdealWeightSet = domainDog.IdealWeight.HasValue;
                    // For example, an ideal weight of 10 kg with the unit set to pounds gives
                    // about 22.05.
                    IdealWeightValue = IsIdealWeightSet ? domainDog.IdealWeight.Value.Weight.In(CurrentWeightUnit) : 0;

                    var dateNow = DateNowInTimeZone(DogTimeZoneInfo);
                    DogIsPuppy = !domainDog.IsAdultOn(dateNow);

                    ModifyItemsDependentOnWeightHistory(domainDog, WeightHistory);
                }

                OnPropertyChanged(nameof(HasDogSelected));
            });
        }

        /// <summary>
        /// The finally block always resets IsRefreshing and InitialIsBusy, whether no dog is
        /// selected, the fetch succeeds or it throws; exceptions still propagate.
        /// </summary>
        protected async Task GetWeightsForSelectedDog()
        {
            try
            {
                ActionsBeforeLoadingWeightsForSelectedDog();

                if (!HasDogSelected)
                {
                    return;
                }

                IsRefreshing = true;

                var domainDog = GetDomainDog(_dog);
                var dogsTimeZone = DogsTimeZone(_dog);

                var utcNow = _timeNow.UtcNow;
                // Start of the creation day in the dog's zone, in UTC: created at 15:30 local in a
                // UTC+2 zone gives 00:00 local, that is 22:00 UTC on the previous day.
                var utcDogCreatedAtMidnight = domainDog.Created.At.ToLocalTime(dogsTimeZone).Date.UtcTimeStartOfDay(dogsTimeZone);

                var dateRange =
                    new UtcTimeRange(
                        minimum: utcDogCreatedAtMidnight < utcNow ? utcDogCreatedAtMidnight : utcNow,
                        maximum: utcNow
                    );

                var weightResult = await _valvoLiodk.Dogs.Get(domainDog, dog => dog.Weight, dateRange);

                // Missing data gives an empty series rather than null.
                var weightSeries = weightResult.Data.HasValue
                    ? new WeightSeries(weightResult.Data.Value)
                    : new WeightSeries();

                // The first load builds the view model with the fetched series; later loads reuse
                // the existing instance.
                if (WeightHistory == null)
                {
                    WeightHistory = new DogWeightSeriesViewModel(domainDog, weightSeries, CurrentWeightUnit, _timeZoneProvider, _timeNow);
                }

                // An existing view model takes the new series only if this dog is still the
                // selector's choice, so a response for a dog deselected during the await does not
                // overwrite it.
                if (_dogSelectorPageModel.SelectedDog != null && domainDog.Id == _dogSelectorPageModel.SelectedDog?.Id)
                {
                    WeightHistory.UpdateWeightSeries(weightSeries);
                    
                    OnPropertyChanged(nameof(WeightHistory));
                }

                ModifyItemsDependentOnWeightHistory(domainDog, WeightHistory);

                WeightHistoryRequestSuccessful = weightResult.Succeeded;
                DogWeightSeriesViewModelChanged?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                IsRefreshing = false;
                InitialIsBusy = false;
            }
        }

        /// <summary>
        /// Opens the feedback modal only when an ideal weight is set and the occurrence carries a
        /// SerialIdealWeightFeedback; otherwise it does nothing.
        /// </summary>
        protected async Task ShowWeightFeedback(DogWeightOccurrenceViewModel occurrenceViewModel)
        {
            if (IsIdealWeightSet)
            {
                if (occurrenceViewModel is DogWeightWithIdealFeedbackOccurrenceViewModel withIdealFeedback &&
                    withIdealFeedback.OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback serialFeedback)
                {
                    await this.PushModalPageFromCacheAsync<FeedbackPageModel>(model =>
                    {
                        model.Init(serialFeedback, _dog.Name, _dog.WeightUnit_Common, _dog.IsFemale);
                    });
                }
            }
        }

        protected void InitFeedbackButton(DogWeightOccurrenceViewModel selectedWeightOccurrenceViewModel)
        {
            // Hidden first; shown only for serial ideal feedback whose category maps to a
            // non-blank image name. When nothing matches, the previous image name is left in
            // place.
            HasFeedbackButton = false;

            if (IsIdealWeightSet)
            {
                if (selectedWeightOccurrenceViewModel is DogWeightWithIdealFeedbackOccurrenceViewModel withIdealFeedback &&
                    withIdealFeedback.OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback serialFeedback)
                {
                    FeedbackButtonImageFileName = Utilities.WeightHelper.GetPatchImageForIdealFeedbackCategory(serialFeedback.FeedbackCategory);
                    HasFeedbackButton = !String.IsNullOrWhiteSpace(FeedbackButtonImageFileName);
                }
            }
        }

        /// <summary>
        /// Needs a non-null _dog. The legacy dog stores the number in the given unit together with
        /// that unit, and the domain dog is rebuilt from them.
        /// </summary>
        protected async Task UpdateDogWeight(Common.UnitOfMeasure.Weight updatedWeight, WeightUnit updatedWeightUnit)
        {
            _dog.Weight = updatedWeight.In(updatedWeightUnit);
            _dog.WeightUnit = Utilities.WeightHelper.ConvertCommonWeightUnitToLegacy(updatedWeightUnit);

            var domainDog = GetDomainDog(_dog);

            CurrentWeightUnit = domainDog.Settings.WeightUnit;
            CurrentWeight = domainDog.Weight;

            var dateNow = DateNowInTimeZone(DogsTimeZone(_dog));

            // The baseline is set only once: the first time an adult dog without one gets a
            // weight, that weight in kg becomes its baseline, dated today in its zone.
            if (!domainDog.BaselineWeight.HasValue && domainDog.IsAdultOn(dateNow))
            {
                _dog.BaselineWeightKg = CurrentWeight.In(WeightUnit.Kilogram);
                _dog.BaselineWeightSetAtDate = dateNow;
            }

            // The dog is marked dirty and saved before any message goes out.
            await SaveDogOffline();

            // Both messages are posted to the main thread, weight first and then the Changed
            // profile message.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                _messenger.Send(new UpdatedDogWeightMessage { Weight = _dog.Weight, WeightUnit = _dog.WeightUnit }, this);
                _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.Changed), this);
            });
        }

        protected async Task SaveDogOffline()
        {
            // The dirty flag is set before the insert-or-update, so the saved row carries it.
            _dog.IsDirty = true;
            await _alviVelDatabase.DogRepository.InsertOrUpdateDog(_dog);
        }

        protected TimeZoneInfo DogsTimeZone(Common.Domain.Dog domainDog)
        {

            // Overload for the domain dog: the platform zone is used when the dog is null or the
            // provider returns no zone for its TimeZoneName.
            return domainDog == null
                ? _platformTimeZone.PlatformTimeZone
                : _timeZoneProvider.CreateTimeZoneInfo(domainDog.Settings.TimeZoneName.Value) ??
                _platformTimeZone.PlatformTimeZone;
        }

        protected async Task ShowWeightChangeWarning(Common.Domain.Dog domainDog)
        {
            // Shown only when all four hold: no ideal weight, a baseline exists, the dog is adult
            // today in its zone, and the baseline reports a warning for the current weight. The
            // baseline check also satisfies the warning page's Init, which throws without one.
            if (!IsIdealWeightSet && domainDog.BaselineWeight.HasValue &&
                domainDog.IsAdultOn(DateNowInTimeZone(DogsTimeZone(domainDog))) &&
                domainDog.BaselineWeight.Value.WeightWarningIsTriggered(domainDog.Weight))
            {
                var pageModel = new WeightChangeWarningPageModel();
                pageModel.Init(domainDog);
                // The warning page model is initialised and cached first, then the navigation page
                // model is pushed.
                this.GetPageFromCache(pageModel);

                _state.IsBodyConditionInIdealWeightFlow = false;

                await this.PushModalPageFromCacheAsync<WeightChangeWarningNavigationPageModel>();
            }
        }
    }
}
