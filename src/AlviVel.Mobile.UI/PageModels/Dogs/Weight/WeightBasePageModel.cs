/*
 * Abstract base for the dog weight page models. UpdateDogProperties copies weight, unit, ideal
 * weight, time zone and puppy status from a loaded dog into bindable properties. GetWeightsForDog
 * fetches weight history through the SDK from the dog's creation day to now. It then creates or
 * refreshes DogWeightSeriesViewModel, calls the subclass hook ModifyItemsDependentOnWeightHistory,
 * and raises a static event. A new view model takes CurrentWeightUnit at creation, so that unit
 * should be set first, usually by UpdateDogProperties. GetUpdatedDogWeight and SaveDogOffline edit
 * a dog's weight through the model mapping and store it in the local database.
 */
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Identification;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DataAccess = AlviVel.Mobile.DataAccess;
using Interfaces = AlviVel.Mobile.Interfaces;
using Mapping = AlviVel.Common.Interfaces.Mapping;
using Models = AlviVel.Mobile.Models;
using Resources = AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.Interfaces.Threading;
using WeightUnit = AlviVel.Common.UnitOfMeasure.WeightUnit;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight
{
    using Weight = AlviVel.Common.UnitOfMeasure.Weight;

    public abstract class WeightBasePageModel : AlviVelPageModel
    {
        #region Private Members

        /// <summary>
        /// A plain backing field rather than GetField storage, so the setter can compare by
        /// reference and raise the change itself.
        /// </summary>
        private DogWeightSeriesViewModel _weightHistory;

        private readonly IAlviVelDatabase _alviVelDatabase;

        protected ITimeNow _timeNow;
        protected IMessenger _messenger;
        protected ITimeZoneProvider _timeZoneProvider;
        protected readonly IDevicePlatformService _devicePlatformService;
        protected readonly IValvoLiodk _valvoLiodk;
        protected readonly IApplicationState _state;
        protected readonly IModalService _modalService;
        protected readonly IPlatformTimeZone _platformTimeZone;
        protected readonly ICurrentChanger<Common.Domain.Dog> _currentDogService;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        #endregion

        #region Public Properties

        public Weight CurrentWeight
        {
            get => GetField<Weight>();
            set
            {
                // CurrentWeightValue depends on this value, so its change is raised too, but only
                // when SetField reports that the value changed.
                if (SetField(value))
                {
                    OnPropertyChanged(nameof(CurrentWeightValue));
                }
            }
        }

        public WeightUnit CurrentWeightUnit
        {
            get => GetField<WeightUnit>();
            set
            {
                if (SetField(value))
                {
                    OnPropertyChanged(nameof(CurrentWeightValue));

                    // update weight history unit
                    WeightHistory?.UpdateWeightUnit(value);
                }
            }
        }

        /// <summary>
        /// Derived value with no storage of its own: it reads both backing fields and converts the
        /// weight into the current unit.
        /// </summary>
        public double CurrentWeightValue
        {
            get
            {
                Weight weight = GetField<Weight>(nameof(CurrentWeight));
                WeightUnit weightUnit = GetField<WeightUnit>(nameof(CurrentWeightUnit));

                // Before any dog is loaded both fields are unset, so the value is 0 instead of a
                // failed conversion.
                if (weight == null || weightUnit == null)
                {
                    return 0;
                }

                return weight.In(weightUnit);
            }
        }

        public bool IsIdealWeightSet
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Only UpdateDogProperties recalculates this, using the unit current at that moment;
        /// setting CurrentWeightUnit on its own does not convert it.
        /// </summary>
        public double IdealWeightValue
        {
            get => GetField<double>();
            set => SetField(value);
        }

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
            get => _weightHistory;
            set
            {
                if (_weightHistory != value)
                {
                    _weightHistory = value;
                    OnPropertyChanged(nameof(WeightHistory));
                }
            }
        }

        public bool DogIsPuppy
        {
            get => GetField<bool>();
            set => SetField(value);
        }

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

        public bool IsRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }
        #endregion

        #region Public Events

        /// <summary>
        /// Static, so every subscriber hears every instance; handlers receive the raising page
        /// model as sender.
        /// </summary>
        public static event EventHandler<EventArgs> DogWeightSeriesViewModelChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Most dependencies go to the base constructor as well as into the fields here, so
        /// subclasses can reach them directly.
        /// </summary>
        protected WeightBasePageModel(
            IApplicationState state,
            ITimeNow timeNow, 
            ITimeZoneProvider timeZoneProvider, 
            IPlatformTimeZone platformTimeZone, 
            IMessenger messenger, 
            IAlviVelDatabase alviVelDatabase,
            IValvoLiodk valvoLiodk,
            IConnectivity connectivity,
            ILogger logger,
            IAlertDialogs alertDialogs,
            Common.Interfaces.Mapping.IMap mapper,
            ICurrentChanger<Common.Domain.Dog> currentDogService,
            INavigationStateHelper navigationStateHelper,
            IModalService modalService,
            IOpenUrlService openUrlService,
            IDevicePlatformService devicePlatformService,
            IMainThreadInvoker mainThreadInvoker)
            : base(mapper, logger, messenger, alertDialogs, connectivity, openUrlService, alviVelDatabase, navigationStateHelper)
        {
            _state = state;
            _timeNow = timeNow;
            _timeZoneProvider = timeZoneProvider;
            _platformTimeZone = platformTimeZone;
            _messenger = messenger;
            _alviVelDatabase = alviVelDatabase;
            _valvoLiodk = valvoLiodk;
            _currentDogService = currentDogService;
            _modalService = modalService;
            _devicePlatformService = devicePlatformService;
            _mainThreadInvoker = mainThreadInvoker;
        }

        #endregion

        #region Protected Methods
        protected async Task<Maybe<Common.Domain.Dog>> GetDog(Guid dogId)
        {
            return await GetDog(new Id<Common.Domain.Dog>(dogId).ToMaybe());
        }

        protected async Task<Maybe<Common.Domain.Dog>> GetDog(Maybe<Id<Common.Domain.Dog>> dogId)
        {
            // An empty id returns Nothing without calling the SDK.
            if (!dogId.HasValue)
            {
                return Maybe<Common.Domain.Dog>.Nothing;
            }

            IDomainSdkPart domainPart = _valvoLiodk.Domain;

            return await domainPart.Get<Common.Domain.Dog>(dogId.Value.AsGuid);
        }

        protected Date DateNowInTimeZone(TimeZoneInfo timeZoneInfo)
        {
            return _timeNow.DateNow(timeZoneInfo);
        }

        protected TimeZoneInfo DogsTimeZone(Models.Dog dog)
        {
            // Falls back to the device time zone when the dog is null or has no resolvable zone.
            // The overload for Common.Domain.Dog below resolves the zone through the time zone
            // provider instead.
            return dog?.GetTimeZoneInfo(_timeZoneProvider, L, _devicePlatformService)
                ?? _platformTimeZone.PlatformTimeZone;
        }

        protected void UpdateDogProperties(Maybe<Common.Domain.Dog> dog)
        {
            // With no dog the page shows 0 kg; the ideal weight, time zone and puppy flags keep
            // their previous values.
            if (dog.HasValue == false)
            {
                CurrentWeightUnit = Common.UnitOfMeasure.WeightUnit.Kilogram;
                CurrentWeight = Common.UnitOfMeasure.Weight.From(CurrentWeightUnit, 0);
            }
            else
            {
                // The unit is set before the weight and the ideal weight, because IdealWeightValue
                // is converted with CurrentWeightUnit.
                CurrentWeightUnit = dog.Value.Settings.WeightUnit;
                CurrentWeight = dog.Value.Weight;
                // Must come before DateNowInTimeZone below, which reads DogTimeZoneInfo.
                DogTimeZoneInfo = DogsTimeZone(dog.Value);

                // update weight history for any changes to dog
                WeightHistory?.UpdateDog(dog.Value);

                // set ideal weight details
                IsIdealWeightSet = dog.Value.IdealWeight.HasValue;
                // For example, an ideal weight of 20 kg with Kilogram as the unit gives 20; with
                // no ideal weight the value is 0.
                IdealWeightValue = IsIdealWeightSet ? dog.Value.IdealWeight.Value.Weight.In(CurrentWeightUnit) : 0;

                Common.Time.Date dateNowInTimeZoneInfo = DateNowInTimeZone(DogTimeZoneInfo);

                // work out if puppy
                DogIsPuppy = !dog.Value.IsAdultOn(dateNowInTimeZoneInfo);
            }
        }

        protected async Task GetWeightsForDog(Common.Domain.Dog domainDog)
        {
            // dates
            TimeZoneInfo dogTimeZoneInfo = DogsTimeZone(domainDog);

            UtcTime utcTimeNow = _timeNow.UtcNow;

            // The creation instant becomes a local date in the dog's zone and then the UTC start
            // of that day, so the range covers the whole first day; a dog created at 15:00 local
            // gives a start of 00:00 local that day.
            UtcTime dogCreatedDateUtc = domainDog.Created.At.ToLocalTime(dogTimeZoneInfo).Date
                .UtcTimeStartOfDay(dogTimeZoneInfo);
            
            // If the start is not earlier than now, the range collapses to a single instant at
            // now, so the start is never after the end.
            UtcTimeRange weightsByDateRange = new UtcTimeRange(
                dogCreatedDateUtc < utcTimeNow ? dogCreatedDateUtc : utcTimeNow, utcTimeNow);
            
            Result<TimeSeries<Weight, Occurrence<Weight>>> serverHistoryWeightSdk = await _valvoLiodk.Dogs
                .Get<Weight>(
                domainDog, 
                dog => dog.Weight, 
                weightsByDateRange);

            // Missing data gives an empty series, and the method still goes on to build or refresh
            // the history.
            WeightSeries dogWeightSeries = serverHistoryWeightSdk.Data.HasValue ?
                new WeightSeries(serverHistoryWeightSdk.Data.Value) : new WeightSeries();

            if (WeightHistory == null)
            { 
                // Created once, with the dog and unit current at this time; later calls reuse this
                // instance.
                WeightHistory = new DogWeightSeriesViewModel(
                    dog: domainDog,
                    weightSeries: dogWeightSeries,
                    currentWeightUnit: CurrentWeightUnit,
                    timeZoneProvider: _timeZoneProvider,
                    timeNow: _timeNow,
                    mainThreadInvoker: _mainThreadInvoker);
            }
            else
            {
                await WeightHistory.UpdateWeightSeries(dogWeightSeries);
                // Raised by hand because the instance is unchanged, so the WeightHistory setter
                // would not fire.
                OnPropertyChanged(nameof(WeightHistory));
            }

            // The subclass hook runs after the history is ready and before the success flag and
            // the event are set.
            ModifyItemsDependentOnWeightHistory(domainDog, WeightHistory);

            // Even on failure an empty history has already been built; this flag is the only sign
            // that the request failed.
            WeightHistoryRequestSuccessful = serverHistoryWeightSdk.Succeeded;

            // Any pages hosted in this PageModel process are able to subscribe to this event for when the pageModel
            // has completed loading all of the data, so that they do not feel reliant on the visual state of the page
            // parent scrolling list
            DogWeightSeriesViewModelChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The button is hidden by default. It is shown only when an ideal weight is set, the
        /// occurrence carries serial ideal feedback, and the helper returns a non-blank image name
        /// for its category.
        /// </summary>
        protected void InitFeedbackButton(DogWeightOccurrenceViewModel selectedWeightOccurrenceViewModel)
        {
            HasFeedbackButton = false;

            if (IsIdealWeightSet && selectedWeightOccurrenceViewModel is DogWeightWithIdealFeedbackOccurrenceViewModel
                occurrenceWithFeeback)
            {
                Common.Support.IdealWeightFeedback feedback = occurrenceWithFeeback.OccurrenceWithIdealFeedback.Value.Feedback;

                if (feedback is SerialIdealWeightFeedback serialIdealWeightFeedback)
                {
                    FeedbackButtonImageFileName = WeightHelper.GetPatchImageForIdealFeedbackCategory(
                        serialIdealWeightFeedback.FeedbackCategory);
                    HasFeedbackButton = !string.IsNullOrWhiteSpace(FeedbackButtonImageFileName);
                }
            }
        }

        /// <summary>
        /// The new weight is written into the mapped model as a number in the given unit together
        /// with the legacy unit. It is then mapped back, and as a side effect CurrentWeightUnit and
        /// CurrentWeight are updated. Nothing is saved; the caller gets the new dog.
        /// </summary>
        protected Maybe<Common.Domain.Dog> GetUpdatedDogWeight(Weight updatedWeight, WeightUnit updatedWeightUnit, Common.Domain.Dog dog)
        {
            Models.Dog dogModel = MapToModelDog(dog);
            dogModel.Weight = updatedWeight.In(updatedWeightUnit);
            dogModel.WeightUnit = WeightHelper.ConvertCommonWeightUnitToLegacy(updatedWeightUnit);

            Common.Domain.Dog localDomainDog = MapToDomainDog(dogModel);
            
            CurrentWeightUnit = localDomainDog.Settings.WeightUnit;
            CurrentWeight = localDomainDog.Weight;

            // dates
            Common.Time.Date dateNowInTimeZoneInfo = DateNowInTimeZone(DogsTimeZone(dogModel));
            
            // A baseline is recorded only once, the first time the weight is updated while the dog
            // is an adult on today's date in its zone; the baseline is always stored in kilograms.
            if (!localDomainDog.BaselineWeight.HasValue && localDomainDog.IsAdultOn(dateNowInTimeZoneInfo))
            {
                dogModel.BaselineWeightKg = CurrentWeight.In(WeightUnit.Kilogram);
                dogModel.BaselineWeightSetAtDate = dateNowInTimeZoneInfo;
            }

            // Mapped again so that the returned dog includes any baseline set above.
            return MapToDomainDog(dogModel).ToMaybe();
        }

        protected async Task SaveDogOffline(Common.Domain.Dog dog)
        {
            Models.Dog localModelDog = MapToModelDog(dog);
            // The dog is flagged as dirty before it is written, so the local record shows that it
            // has unsent changes.
            localModelDog.IsDirty = true;
            await _alviVelDatabase.DogRepository.InsertOrUpdateDog(localModelDog);
        }

        protected TimeZoneInfo DogsTimeZone(Common.Domain.Dog domainDog)
        {
            if (domainDog == null)
            {
                return _platformTimeZone.PlatformTimeZone;
            }
            // If the provider returns null for the dog's zone name, the device time zone is used.
            return _timeZoneProvider.CreateTimeZoneInfo(domainDog.Settings.TimeZoneName.Value)
                   ?? _platformTimeZone.PlatformTimeZone;
        }

        #endregion

        #region Abstract methods

        /// <summary>
        /// Runs inside GetWeightsForDog once the history is created or refreshed, so subclasses can
        /// update their own properties from it.
        /// </summary>
        protected abstract void ModifyItemsDependentOnWeightHistory(Common.Domain.Dog domainDog, DogWeightSeriesViewModel weightHistory);

        #endregion
    }
}
