/*
 * Backs the modal where a user sets a dog's ideal weight and a weekly change rate of 1.0, 1.5 or
 * 2.0 percent. Init loads the dog and fills the fields. Each later edit to the weight text or the
 * chosen rate runs CalculateWeightChangeRate, which validates, picks a prompt and computes the
 * weekly change in the current unit. The kg and lb commands convert the shown values in place.
 * Save converts to kilograms, triggers a points award, broadcasts a DogIdealWeightModalMessage and
 * closes the modal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.AwardService.Core.Awarding;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Validators;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using static AlviVel.Mobile.Messaging.DogIdealWeightModalMessage;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight
{
    using Weight = AlviVel.Common.UnitOfMeasure.Weight;
    using IdealWeight = AlviVel.Common.Support.IdealWeight;

    public class IdealWeightEditPageModel : IdealWeightBasePageModel
    {
        private readonly ITimeNow _timeNow;
        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly IMessenger _messenger;
        private readonly IAwardClientApi _awardClientApi;
        private readonly IDevicePlatformService _devicePlatformService;

        /// <summary>
        /// The weight is held in whatever unit WeightUnit names; the value and text setters each
        /// write the other's backing field directly, so neither triggers the other.
        /// </summary>
        private double _idealWeightValue;
        private string _idealWeightValueString;
        private double _actualWeightChangeRate;
        private List<string> _weeklyWeightChangeOptions;
        private string _weeklyWeightChangeSelectedText;
        private bool _isChangeRateCalculated;
        private bool _isSaveEnabled;
        private string _validationMessage;
        private string _idealWeightAimPromptLine1;

        /// <summary>
        /// Empty until Init runs; CalculateWeightChangeRate and Save both return early without a
        /// dog.
        /// </summary>
        private Maybe<Dog> _modelDog;

        /// <summary>
        /// Resolves every dependency from StaticServiceProvider, so a caller can create the model
        /// with new and then call Init.
        /// </summary>
        public IdealWeightEditPageModel() : this(
            StaticServiceProvider.GetRequiredService<ITimeNow>(),
            StaticServiceProvider.GetRequiredService<IPlatformTimeZone>(),
            StaticServiceProvider.GetRequiredService<ITimeZoneProvider>(),
            StaticServiceProvider.GetRequiredService<IMessenger>(),
            StaticServiceProvider.GetRequiredService<IModalService>(),
            StaticServiceProvider.GetRequiredService<IAwardClientApi>(),
            StaticServiceProvider.GetRequiredService<IDevicePlatformService>())
        {
        }

        private WeightUnit _weightUnit = WeightUnit.Kilogram;

        public IdealWeightEditPageModel(
            ITimeNow timeNow,
            IPlatformTimeZone platformTimeZone,
            ITimeZoneProvider timeZoneProvider,
        IMessenger messenger,
            IModalService modalService,
            IAwardClientApi awardClientApi,
            IDevicePlatformService devicePlatformService
        ) : base(modalService)
        {
            _timeNow = timeNow;
            _platformTimeZone = platformTimeZone;
            _timeZoneProvider = timeZoneProvider;
            _messenger = messenger;
            _awardClientApi = awardClientApi;
            _devicePlatformService = devicePlatformService;
            _modelDog = Maybe<Dog>.Nothing;

            KgCommand = new BaseCommand((p) => SwitchToKg());
            LbCommand = new BaseCommand((p) => SwitchToLb());
            SaveCommand = new BaseCommand(async t => await Save());
            // The labels use the current culture, the same culture Init matches against and
            // WeeklyWeightChangeValue parses with, so a comma decimal separator stays consistent.
            _weeklyWeightChangeOptions = new List<string>() { 1.0.ToString("0.0") + "%", 1.5.ToString("0.0") + "%", 2.0.ToString("0.0") + "%" };
        }

        public void Init(Dog dog)
        {
            // Set first because the WeeklyWeightChangeSelectedText assignment below runs
            // CalculateWeightChangeRate, which needs the dog.
            _modelDog = dog.ToMaybe();

            // ProportionalWeeklyChange is a fraction: 0.015 becomes 1.5 here, which matches the
            // "1.5%" option.
            var weightChangeRatePercent = dog.ProportionalWeeklyChange * 100;

            WeightUnit = dog.WeightUnit_Common;
            var idealWeightValue = WeightUnit == WeightUnit.Kilogram ? dog.IdealWeightKg : Weight.From(WeightUnit.Kilogram, dog.IdealWeightKg).In(WeightUnit);
            IdealWeightValue = idealWeightValue;
            // A rate matching none of the options leaves the selection empty, so
            // WeeklyWeightChangeValue is 0.
            WeeklyWeightChangeSelectedText = _weeklyWeightChangeOptions.SingleOrDefault(o => o.StartsWith(weightChangeRatePercent.ToString("0.0"))) ?? "";
        }

        public WeightUnit WeightUnit
        {
            get => _weightUnit;
            set
            {
                SetField(ref _weightUnit, value);
                OnPropertyChanged(nameof(IdealWeightValueString));
                OnPropertyChanged(nameof(DisplayWeight));
                OnPropertyChanged(nameof(IsKgSelected));
                OnPropertyChanged(nameof(IsLbSelected));
            }
        }

        public bool IsKgSelected => WeightUnit == WeightUnit.Kilogram;
        public bool IsLbSelected => WeightUnit == WeightUnit.Pound;

        public double IdealWeightValue
        {
            get => _idealWeightValue;
            set
            {
                // Only on a real change is the text rebuilt from the value rounded to one decimal;
                // zero or less gives an empty box, and the rate is not recalculated here.
                if (SetField(ref _idealWeightValue, value))
                {
                    _idealWeightValueString = DisplayWeight > 0 ? DisplayWeight.ToString() : string.Empty;
                    OnPropertyChanged(nameof(IdealWeightValueString));
                }
            }
        }

        public double DisplayWeight => WeightHelper.RoundToOneDecimalPlace(IdealWeightValue);

        public string IdealWeightValueString
        {
            get => _idealWeightValueString;
            set
            {
                if (SetField(ref _idealWeightValueString, value))
                {
                    // AllowDecimalPoint alone rejects signs, spaces and thousands separators, so
                    // "-5" or "1,000" fails and the weight becomes 0 without an exception; the
                    // user's text itself is kept as typed.
                    double.TryParse(value, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out var idealWeightValue);
                    _idealWeightValue = idealWeightValue;
                    CalculateWeightChangeRate();
                }
            }
        }

        public double WeeklyWeightChangeValue
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(WeeklyWeightChangeSelectedText))
                {
                    // Takes the number before the percent sign, 1.5 from "1.5%"; callers divide by
                    // 100 to get a proportion.
                    return double.Parse(WeeklyWeightChangeSelectedText.Split('%')[0]);
                }
                return 0;
            }
        }

        public string WeeklyWeightChangeValueString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(WeeklyWeightChangeSelectedText))
                {
                    return WeeklyWeightChangeSelectedText.Split('%')[0];
                }
                return "";
            }
        }

        public string WeeklyWeightChangeSelectedText
        {
            get => _weeklyWeightChangeSelectedText;
            set
            {
                SetField(ref _weeklyWeightChangeSelectedText, value);
                OnPropertyChanged(nameof(WeeklyWeightChangeValueString));
                CalculateWeightChangeRate();
            }
        }

        public List<string> WeeklyWeightChangeOptions => _weeklyWeightChangeOptions;

        public double ActualWeightChangeRate
        {
            get => WeightHelper.RoundToTwoDecimalPlaces(_actualWeightChangeRate);
            set
            {
                SetField(ref _actualWeightChangeRate, value);
                OnPropertyChanged(nameof(ActualWeightChangeRateString));
            }
        }

        public string ActualWeightChangeRateString => ActualWeightChangeRate.ToString();

        public string IdealWeightAimPromptLine1
        {
            get => _idealWeightAimPromptLine1;
            set => SetField(ref _idealWeightAimPromptLine1, value);
        }

        public bool IsChangeRateCalculated
        {
            get => _isChangeRateCalculated;
            set => SetField(ref _isChangeRateCalculated, value);
        }

        public bool IsSaveEnabled
        {
            get => _isSaveEnabled;
            set => SetField(ref _isSaveEnabled, value);
        }

        public string ValidationMessage
        {
            get => _validationMessage;
            set => SetField(ref _validationMessage, value);
        }
        public ICommand KgCommand { get => GetField<ICommand>(); set => SetField(value); }
        public ICommand LbCommand { get => GetField<ICommand>(); set => SetField(value); }

        public void SwitchToKg()
        {
            if (WeightUnit == WeightUnit.Kilogram) return;

            // A zero weight is left as is; the rate is converted rather than recomputed, and the
            // unit is set last so its notifications refresh the rebuilt text.
            if (IdealWeightValue > 0) IdealWeightValue = Weight.From(WeightUnit.Pound, IdealWeightValue).In(WeightUnit.Kilogram);
            ActualWeightChangeRate = Weight.From(WeightUnit.Pound, ActualWeightChangeRate).In(WeightUnit.Kilogram);
            WeightUnit = WeightUnit.Kilogram;
        }

        public void SwitchToLb()
        {
            if (WeightUnit == WeightUnit.Pound) return;

            if (IdealWeightValue > 0) IdealWeightValue = Weight.From(WeightUnit.Kilogram, IdealWeightValue).In(WeightUnit.Pound);
            ActualWeightChangeRate = Weight.From(WeightUnit.Kilogram, ActualWeightChangeRate).In(WeightUnit.Pound);
            WeightUnit = WeightUnit.Pound;
        }

        public ICommand SaveCommand { get => GetField<ICommand>(); set => SetField(value); }

        private async Task Save()
        {
            if (IsValidIdealWeight())
            {
                var localDog = _modelDog;
                if (!localDog.HasValue) return;
                // Both weights leave in kilograms, and the dog's current weight is converted by
                // the dog's own unit, not the page's.
                var idealWeightKg = WeightUnit == WeightUnit.Kilogram ? IdealWeightValue : Weight.From(WeightUnit.Pound, IdealWeightValue).In(WeightUnit.Kilogram);
                var dogWeightKg = localDog.Value.WeightUnit_Common == WeightUnit.Kilogram ? localDog.Value.Weight : Weight.From(WeightUnit.Pound, localDog.Value.Weight).In(WeightUnit.Kilogram);

                // Clearing the selection makes WeeklyWeightChangeValue 0, so a zero ideal weight
                // goes out with no weekly change; the setter also reruns
                // CalculateWeightChangeRate.
                if (idealWeightKg == 0)
                {
                    WeeklyWeightChangeSelectedText = null;
                }

                // Awaited before the message is built, so if the award call throws nothing is
                // broadcast and the modal stays open.
                await _awardClientApi.TriggerPointsAwarding(localDog.Value.Id, TriggerType.IdealWeightSet);

                // The percentage is divided by 100, so 1.5 is sent as 0.015, the same fraction
                // Init reads from ProportionalWeeklyChange.
                var message = new DogIdealWeightModalMessage(localDog.Value, idealWeightKg, WeeklyWeightChangeValue / 100, dogWeightKg, WeightUnit, Status.Save);
                _messenger.Send(message);

                await CancelModal();
            }
        }

        private void CalculateWeightChangeRate()
        {
            // IsValidIdealWeight also updates ValidationMessage and IsSaveEnabled, so every edit
            // refreshes them; blank text skips the calculation even if the value passes.
            if (IsValidIdealWeight() && !string.IsNullOrWhiteSpace(_idealWeightValueString))
            {
                var currentDog = _modelDog;
                // Without a dog neither branch runs, leaving the previous prompt and rate in
                // place.
                if (!currentDog.HasValue) return;

                IsChangeRateCalculated = true;
                var idealWeightKg = WeightUnit == WeightUnit.Kilogram ? IdealWeightValue : Weight.From(WeightUnit.Pound, IdealWeightValue).In(WeightUnit.Kilogram);
                var currentWeightKg = currentDog.Value.WeightUnit_Common == WeightUnit.Kilogram ? currentDog.Value.Weight : Weight.From(WeightUnit.Pound, currentDog.Value.Weight).In(WeightUnit.Kilogram);
                var idealWeight = Weight.From(WeightUnit.Kilogram, idealWeightKg);
                var currentWeight = Weight.From(WeightUnit.Kilogram, currentWeightKg);
                // Today's date is taken in the dog's time zone, falling back to the platform time
                // zone when none is returned.
                var today = _timeNow.LocalNow(currentDog.Value.GetTimeZoneInfo(_timeZoneProvider, L, _devicePlatformService) ?? _platformTimeZone.PlatformTimeZone).Date;
                var idealWeightUtils = new IdealWeight(idealWeight, today, currentWeight, WeeklyWeightChangeValue / 100);
                // Within one week's change of the target shows the change prompt; otherwise a
                // higher target shows the gain prompt and a lower or equal one the default prompt.
                IdealWeightAimPromptLine1 = idealWeightUtils.CurrentWeightIsWithinOneWeeksChange(currentWeight)
                    ? DogsResources.SetIdealWeightAimChangePromptLine1
                    : idealWeightKg > currentWeightKg
                        ? DogsResources.SetIdealWeightAimGainPromptLine1
                        : DogsResources.SetIdealWeightAimPromptLine1;

                // Shown in the page's unit, which is why the unit switches convert this rate.
                ActualWeightChangeRate = idealWeightUtils.AbsoluteWeeklyWeightChange.In(WeightUnit);
            }
            else
            {
                IsChangeRateCalculated = false;
                IdealWeightAimPromptLine1 = DogsResources.SetIdealWeightAimPromptLine1;
                ActualWeightChangeRate = 0;
            }

        }

        public bool IsValidIdealWeight(bool showValidationMessage = true)
        {
            // Cleared first so a message from an earlier edit does not linger once the input is
            // valid.
            ValidationMessage = null;
            var validator = new DogValidator(0);
            // Checks the weight against the limits for the current unit, converted to the legacy
            // unit type DogValidator takes.
            var weightResult = validator.ValidateWeight(IdealWeightValue, WeightUnit.ConvertCommonWeightUnitToLegacy());
            if (showValidationMessage)
            {
                // With showValidationMessage false only the basic weight check feeds the result;
                // the ideal-weight check below is skipped.
                if (!string.IsNullOrWhiteSpace(_idealWeightValueString) && !weightResult.IsValid)
                {
                    ValidationMessage = weightResult.Message;
                }
                else
                {
                    // Reached when the text is blank or the weight passed; the reset discards a
                    // basic-check failure, such as the 0 from an empty box, before
                    // ValidateIdealWeight judges text, value and rate together.
                    validator.TotalErrors = 0;
                    var idealWeightResult = validator.ValidateIdealWeight(_idealWeightValueString, IdealWeightValue, WeeklyWeightChangeSelectedText);
                    if (!idealWeightResult.IsValid)
                    {
                        ValidationMessage = idealWeightResult.Message;
                    }
                }
            }
            IsSaveEnabled = validator.Valid;
            return validator.Valid;
        }
    }
}
