/*
 * Base view model for the dog weight step of the profile flow, used by a direct-entry subclass and
 * a combined-weight wizard subclass. Subclasses fill WeightValue and WeightUnit. SaveChanges then
 * adjusts the bound Dog (time zone, adult baseline, puppy target), requests points, writes the
 * current weight through the SDK, reloads the weight history since birth and may push a feedback
 * or weight-change modal. FeedbackModalDisplayed ties those modals to navigation: when it is set,
 * ShowNextPage leaves the component open and OnAppearing runs SecondaryCommand once the page shows
 * again. SwitchEntryMode swaps one entry subclass for the other in place and carries the unit
 * across.
 */
using System;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Converters;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Common.Enums;
using AlviVel.Common.Enums.Physiological;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Ranges;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.AwardService.Core.Awarding;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.UpdateTracking;
using AlviVel.Common.Collections;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using AlviVel.Mobile.UI.Services.Validators;
using AlviVel.Mobile.UI.ViewModels.Points;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using System.Linq;
using AlviVel.Mobile.UI.PageModels.Dogs.Profile;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.Utilities.Utilities;
using Xamarin.Forms;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts.Deprecated;
using WeightUnit = AlviVel.Common.Legacy.Enums.WeightUnit;
using Device = Xamarin.Forms.Device;
using LifeStage = AlviVel.Common.Enums.Physiological.LifeStage;
using Gender = AlviVel.Common.Enums.Gender;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public abstract class WeightBaseComponentViewModel : ProfileComponentContentBaseViewModel, ISaveProfileChanges, IShowNextProfilePage, IProfileCreationLogic, IMergeProfileChanges
    {
        readonly IValvoLiodk _sdk;
        readonly IMap _mapper;
        readonly ITimeZoneProvider _timeZoneProvider;
        readonly ITimeNow _timeNow;
        readonly IPlatformTimeZone _platformTimeZone;
        readonly ILogger _logger;
        readonly IModalService _modalService;
        readonly IAwardClientApi _awardClientApi;
        readonly IApplicationState _applicationState;
        readonly LifeStageCalculator _lifeStageCalculator;
        readonly IDevicePlatformService _devicePlatformService;
        readonly IMainThreadInvoker _mainThreadInvoker;
        /// <summary>
        /// Set when a feedback or warning modal is pushed and cleared by Init. ShowNextPage and
        /// OnAppearing both read it to decide who ends the component.
        /// </summary>
        protected bool FeedbackModalDisplayed = false;
        /// <summary>
        /// Set true by Init and read by CreateProfile, so a profile is only saved from an instance
        /// that has been initialised.
        /// </summary>
        bool _lastViewedMode;

        /// <summary>
        /// Weights below 0.1 count as unset. WeightComponentViewModel.Init uses this to decide
        /// whether to seed a breed-based weight.
        /// </summary>
        protected const double Precision = 0.1;
        /// <summary>
        /// Init copies InitialWeight and InitialUnit from Dog. Subclasses may replace them before
        /// copying them into WeightValue and WeightUnit.
        /// </summary>
        protected double InitialWeight = 0;
        protected WeightUnit InitialUnit;
        public bool IsKgSelected => WeightUnit == WeightUnit.Kilogram;
        public bool IsLbSelected => WeightUnit == WeightUnit.Pound;

        public WeightBaseComponentViewModel(
            IValvoLiodk sdk,
            IMap mapper,
            ILogger logger,
            ITimeNow timeNow,
            IModalService modalService,
            IAwardClientApi awardClientApi,
            ITimeZoneProvider timeZoneProvider,
            IPlatformTimeZone platformTimeZone,
            IApplicationState applicationState,
            LifeStageCalculator lifeStageCalculator,
            IDevicePlatformService devicePlatformService,
            IMainThreadInvoker mainThreadInvoker) : base()
        {
            _sdk = sdk;
            _mapper = mapper;
            _timeZoneProvider = timeZoneProvider;
            _timeNow = timeNow;
            _platformTimeZone = platformTimeZone;
            _logger = logger;
            _modalService = modalService;
            _awardClientApi = awardClientApi;
            _applicationState = applicationState;
            _lifeStageCalculator = lifeStageCalculator;
            _devicePlatformService = devicePlatformService;
            _mainThreadInvoker = mainThreadInvoker;
        }
        /// <summary>
        /// Captures the dog's stored weight and unit and clears the error text and modal flag.
        /// Overrides call this before their own setup.
        /// </summary>
        protected override Task Init()
        {
            _lastViewedMode = true;
            InitialWeight = Dog.Weight;
            InitialUnit = Dog.WeightUnit;
            WeightErrorString = string.Empty;
            FeedbackModalDisplayed = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// If a feedback modal was pushed, the page shows again once that modal closes, and
        /// SecondaryCommand carries on the flow that ShowNextPage left open. The flag is not
        /// cleared here, so this repeats on each appearance until Init runs.
        /// </summary>
        public override void OnAppearing()
        {
            if (FeedbackModalDisplayed)
            {
                SecondaryCommand.Execute(null);
            }
        }

        public async Task SaveChanges(IProfileComponentService profileComponentService)
        {
            // The domain copy is taken again after the time zone and baseline fixes below, so
            // those changes reach domainDog as well as Dog.
            var domainDog = _mapper.MapTo<Common.Domain.Dog>(Dog);

            // Fills a missing IANA zone name on Dog before the second mapping, so the domain dog
            // sent to the SDK carries it.
            CheckAndSetNullIanaTimeZone();

            SetEmptyBaselineWeightIfAdult(domainDog);

            domainDog = _mapper.MapTo<Common.Domain.Dog>(Dog);

            // Clears Dog's target weight when the life stage calculated from domainDog is Puppy.
            ClearTargetWeightIfPuppy(domainDog);

            // Update profile service
            profileComponentService.Dog.Weight = WeightValue;
            profileComponentService.Dog.WeightUnit = WeightUnit;

            IValvoLiodkPart<Common.Domain.Dog> dogSdkPart = _sdk.Dogs;

            // Points for a weight measurement are requested before the SDK update and whatever the
            // update's result.
            await _awardClientApi.TriggerPointsAwarding(domainDog.Id, TriggerType.WeightMeasurement);

            // The update callback records the mapped weight as the current weight through the
            // tracking updater. The property updates it returns supply the timestamp used below.
            Result<Update<Common.Domain.Dog>> updateResult = await dogSdkPart.Update(domainDog,
                (dog, trackingUpdater) =>
                    new Result<Update<Common.Domain.Dog>>(
                        dog.UpdateCurrentWeight(dog.Weight, trackingUpdater)));

            // Everything after this runs only when the update succeeds. A failed update returns
            // with no feedback and no logging.
            if (updateResult.Succeeded)
            {
                // History runs from the start of the birth day in UTC to now, so the new reading
                // is placed among all earlier ones.
                Result<TimeSeries<Weight, Occurrence<Weight>>> serverHistoryWeightSdk =
                    await _sdk.Dogs.Get(domainDog, dog => dog.Weight, new UtcTimeRange(profileComponentService.Dog.BirthDate.UtcTimeStartOfDay(TimeZoneInfo.Utc), _timeNow.UtcNow));

                // A result with no data gives an empty series rather than an error.
                Common.Domain.ParameterSeries.WeightSeries dogWeightSeries = serverHistoryWeightSdk.Data.HasValue ? new Common.Domain.ParameterSeries.WeightSeries(serverHistoryWeightSdk.Data.Value) : new Common.Domain.ParameterSeries.WeightSeries();

                DogWeightSeriesViewModel weightHistory = new DogWeightSeriesViewModel(domainDog, dogWeightSeries, WeightHelper.ConvertLegacyWeightUnitToCommon(WeightUnit), _timeZoneProvider, _timeNow, _mainThreadInvoker);

                // Single() throws unless the update produced exactly one property change.
                PropertyUpdate propertyUpdate = updateResult.Data.Value.PropertyUpdates.Single();

                UtcTime time = (UtcTime)propertyUpdate.Occurrence.Time;

                // The occurrence pairs the server's update time with the entered _weightValue and
                // the current unit.
                Occurrence<Weight> occurrence = new Occurrence<Weight>(time, Weight.From(WeightHelper.ConvertLegacyWeightUnitToCommon(WeightUnit), _weightValue));

                await weightHistory.AddWeightOccurrence(occurrence);

                // Only the first history entry is checked. Feedback and the warning run only when
                // that entry is a weight occurrence view model.
                var feedBack = weightHistory.CurrentWeightHistoryList.First();

                if (feedBack is DogWeightOccurrenceViewModel weightOccurrenceViewModel)
                {
                    await ShowWeightFeedback(weightOccurrenceViewModel, domainDog);
                    // The two run in turn, and each one sets FeedbackModalDisplayed if it pushes a
                    // modal.
                    await ShowWeightChangeWarning(domainDog);
                }
            }
        }

        /// <summary>
        /// Onboarding moves on to the pack visibility step. Other modes finish the component and
        /// close it, unless a modal is open, in which case OnAppearing continues after that modal.
        /// </summary>
        public async Task ShowNextPage(IProfileComponentService profileComponentService)
        {
            if (Mode == ProfileComponentMode.Onboarding)
            {
                await profileComponentService.ShowPage(profileComponentService.GetPageModel<PackVisibilityComponentViewModel>(), true);
            }
            else
            {
                await profileComponentService.Finished();

                if (!FeedbackModalDisplayed)
                {
                    await profileComponentService.Close();
                }
            }
        }

        /// <summary>
        /// Any exception from the provider is logged with the runtime platform and then swallowed,
        /// so saving goes on with the zone name left null.
        /// </summary>
        void CheckAndSetNullIanaTimeZone()
        {
            try
            {
                if (Dog.IanaTimeZoneName == null)
                {
                    Dog.IanaTimeZoneName = _timeZoneProvider.LocalTimeZoneIdentifier;
                }
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Could not set IanaTimeZoneName on " + Device.RuntimePlatform, new { Dog, _timeZoneProvider })));
            }
        }

        /// <summary>
        /// Sets a baseline only when none exists and the dog is an adult today in its own zone. It
        /// stores the mapped weight in kilograms with today's date. For example, an adult dog
        /// mapped at 22 lb with no baseline gets a BaselineWeightKg of about 9.98.
        /// </summary>
        void SetEmptyBaselineWeightIfAdult(Common.Domain.Dog domainDog)
        {
            // Falls back to the platform zone when Dog is null or GetTimeZoneInfo returns null.
            var timeZone = Dog?.GetTimeZoneInfo(_timeZoneProvider, _logger, _devicePlatformService) ?? _platformTimeZone.PlatformTimeZone;

            var timeZoneToday = _timeNow.DateNow(timeZone);

            if (!domainDog.BaselineWeight.HasValue && domainDog.IsAdultOn(timeZoneToday))
            {
                Dog.BaselineWeightKg = domainDog.Weight.In(Common.UnitOfMeasure.WeightUnit.Kilogram);
                Dog.BaselineWeightSetAtDate = timeZoneToday;
            }
        }

        /// <summary>
        /// A puppy's target weight is reset to zero kilograms with an undefined date. Other life
        /// stages are left unchanged.
        /// </summary>
        void ClearTargetWeightIfPuppy(Common.Domain.Dog domainDog)
        {
            var timeZone = Dog?.GetTimeZoneInfo(_timeZoneProvider, _logger, _devicePlatformService) ?? _platformTimeZone.PlatformTimeZone;
            var lifeStage = _lifeStageCalculator.Calculate(domainDog, timeZone);

            if (lifeStage == LifeStage.Puppy)
            {
                Dog.IdealWeightKg = 0;
                Dog.IdealWeightSetAtDate = Date.Undefined;
            }
        }

        /// <summary>
        /// Uses the same null fallback as the inline lookups above. ShowWeightChangeWarning calls
        /// it after mapping the domain dog back to the mobile model.
        /// </summary>
        private TimeZoneInfo DogsTimeZone(Mobile.Models.Dog dog)
        {
            return dog?.GetTimeZoneInfo(_timeZoneProvider, _logger, _devicePlatformService) ?? _platformTimeZone.PlatformTimeZone;
        }

        /// <summary>
        /// Pushes the feedback modal only when the dog has a target weight and the occurrence
        /// carries serial ideal-weight feedback. The modal's completion callback runs
        /// SecondaryCommand.
        /// </summary>
        private async Task ShowWeightFeedback(DogWeightOccurrenceViewModel occurrenceViewModel, Common.Domain.Dog modelDog)
        {
            if (modelDog.IdealWeight.HasValue && occurrenceViewModel is DogWeightWithIdealFeedbackOccurrenceViewModel weightFeedbackOccurrenceViewModel)
            {
                if (weightFeedbackOccurrenceViewModel.OccurrenceWithIdealFeedback.Value.Feedback is SerialIdealWeightFeedback serialIdealWeightFeedback)
                {
                    FeedbackModalDisplayed = true;
                    await _modalService.Push<FeedbackPageModel>(model => model.Init(serialIdealWeightFeedback, modelDog.Name, WeightHelper.ConvertLegacyWeightUnitToCommon(WeightUnit), modelDog.Gender == Gender.Male, () => SecondaryCommand.Execute(null)));
                }
            }
        }

        /// <summary>
        /// Shown only for an adult dog that has a baseline but no target weight and whose current
        /// weight trips the baseline's warning check.
        /// </summary>
        private async Task ShowWeightChangeWarning(Common.Domain.Dog domainDog)
        {
            if (domainDog.IdealWeight.IsNothing() && domainDog.BaselineWeight.HasValue && domainDog.IsAdultOn(_timeNow.DateNow(DogsTimeZone(DomainMappingHelper.DomainDogToModelDog(_mapper, domainDog)))) && domainDog.BaselineWeight.Value.WeightWarningIsTriggered(domainDog.Weight))
            {
                WeightChangeWarningPageModel pageModel = new WeightChangeWarningPageModel();

                pageModel.Init(domainDog);

                this.GetPageFromCache(pageModel);

                // The application flag is set to false before the warning modal is pushed.
                _applicationState.IsBodyConditionInIdealWeightFlow = false;

                FeedbackModalDisplayed = true;
                await _modalService.Push<WeightChangeWarningNavigationPageModel>();
            }
        }

        /// <summary>
        /// Clears any message and validates WeightValue in the current unit with a validator built
        /// for id 0. The message is shown only when asked, and the result is the validator's Valid
        /// flag. The wizard override adds its own range checks in front of this.
        /// </summary>
        protected virtual bool IsValidWeight(bool showValidationMessage = true)
        {
            ValidationMessage = null;

            var dogId = 0;

            var validator = new DogValidator(dogId);
            var validatorResult = validator.ValidateWeight(WeightValue, WeightUnit);

            if (showValidationMessage && !validatorResult.IsValid)
            {
                ValidationMessage = validatorResult.Message;
            }

            return validator.Valid;
        }

        /// <summary>
        /// Saves only after Init has run on this instance. SaveChanges runs the puppy check again
        /// on its own mapping.
        /// </summary>
        public async Task CreateProfile(ProfileComponentService profileComponentService)
        {
            if (_lastViewedMode)
            {
                var domainDog = _mapper.MapTo<Common.Domain.Dog>(profileComponentService.Dog);

                ClearTargetWeightIfPuppy(domainDog);

                await SaveChanges(profileComponentService);
            }
        }

        /// <summary>
        /// Builds a page for the other entry subclass, copies the unit across (and the parent panel
        /// for the wizard), and shows that page. It then removes the page beneath it, so the new
        /// entry page takes the old one's place instead of stacking on top.
        /// </summary>
        protected async Task SwitchEntryMode<T>() where T : WeightBaseComponentViewModel
        {
            ProfileComponentPageModel pageModel = new ProfileComponentPageModel(ProfileComponentService.GetComponentContentViewModel<T>(), ProfileComponentService);

            if (!(pageModel.ProfileComponentContentBaseViewModel is WeightWizardComponentViewModel wizardModal))
            {
                // Any content type other than the two entry subclasses returns without navigating.
                if (!(pageModel.ProfileComponentContentBaseViewModel is WeightComponentViewModel weightModal)) return;

                weightModal.WeightUnit = WeightUnit;

                await ProfileComponentService.ShowPage(pageModel, false);

                // The command that matches the unit runs after the page is shown.
                if (WeightUnit == WeightUnit.Pound)
                {
                    weightModal.LbCommand.Execute(null);
                }
                else
                {
                    weightModal.KgCommand.Execute(null);
                }
            }
            else
            {
                wizardModal.MaybeParentPanel = MaybeParentPanel;

                // The wizard is reset only when the unit differs, because its two entered readings
                // are in the old unit.
                if (wizardModal.WeightUnit != WeightUnit)
                {
                    wizardModal.WeightUnit = WeightUnit;
                    wizardModal.Reset();
                }

                await ProfileComponentService.ShowPage(pageModel, false);
            }

            // After ShowPage, NavigationStack[Count - 2] is the page that was current before.
            // Removing it leaves only the new page.
            ProfileComponentService.RootPage.Navigation.RemovePage(ProfileComponentService.RootPage.Navigation.NavigationStack[ProfileComponentService.RootPage.Navigation.NavigationStack.Count - 2]);
        }

        /// <summary>
        /// Marks Dog dirty and copies the entered weight and unit to the service's dog, without
        /// saving through the SDK or requesting points.
        /// </summary>
        public Task MergeChanges(IProfileComponentService profileComponentService)
        {
            Dog.IsDirty = true;

            // Update profile service
            profileComponentService.Dog.Weight = WeightValue;
            profileComponentService.Dog.WeightUnit = WeightUnit;

            return Task.CompletedTask;
        }

        double _weightValue;
        public double WeightValue
        {
            get => _weightValue;
            // The setter raises its change notice under DisplayWeightString, the text that entry
            // fields show.
            set => SetField(ref _weightValue, value, nameof(DisplayWeightString));
        }

        /// <summary>
        /// Rounded to one decimal place, so 12.34 gives 12.3.
        /// </summary>
        public double DisplayWeight => WeightHelper.RoundToOneDecimalPlace(WeightValue);

        public string DisplayWeightString
        {
            // A value of zero or less shows WeightErrorString instead: empty for direct entry, "?"
            // after an invalid wizard pair.
            get => DisplayWeight > 0 ? $"{DisplayWeight:0.0}" : WeightErrorString;
            set
            {
                // Writes the backing field directly, which skips WeightValue's notification. It
                // then recomputes IsValid without showing a message.
                StringToDoubleConverter.TryParse(value, out double weight);
                _weightValue = weight;
                IsValid = IsValidWeight(false);
            }
        }

        public string ValidationMessage
        {
            get => GetField<string>(nameof(ValidationMessage));
            set => SetField(value, nameof(ValidationMessage));
        }

        public string WeightErrorString
        {
            get => GetField<string>(nameof(WeightErrorString));
            set => SetField(value, nameof(WeightErrorString));
        }

        /// <summary>
        /// Changing the unit refreshes every display that depends on it. The value itself is not
        /// converted here; SwitchToKg and SwitchToLb do that.
        /// </summary>
        public WeightUnit WeightUnit
        {
            get => GetField<WeightUnit>(nameof(WeightUnit));
            set
            {
                SetField(value, nameof(WeightUnit));
                OnPropertyChanged(nameof(DisplayWeightString));
                OnPropertyChanged(nameof(DisplayWeight));
                OnPropertyChanged(nameof(IsKgSelected));
                OnPropertyChanged(nameof(IsLbSelected));
            }
        }

        /// <summary>
        /// Each subclass assigns a command that switches to the other entry mode.
        /// </summary>
        public ICommand SwitchWeightCommand { get; protected set; }
    }
}
