/*
 * Backs the modal for editing a dog's ideal weight and its target weekly rate of change. It loads
 * the dog selected in the header page model and shows the ideal weight in that dog's own unit,
 * which the user can switch between kilograms and pounds. Each edit to the weight text or to the
 * chosen rate runs validation and CalculateWeightChangeRate, which update the weekly change
 * figure, the prompt text and whether Save is enabled. Save converts the entry to kilograms, sends
 * it out as a DogIdealWeightModalMessage and closes the modal; the dog object itself is not
 * modified here.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models.Extensions;
using AlviVel.Mobile.PageModels.Dogs.Header;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.TimeZoneProvider;
using AlviVel.Mobile.Utilities;
using AlviVel.Mobile.Validators;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public class IdealWeightEditPageModel : IdealWeightBasePageModel
    {
        /// <summary>
        /// Dog being edited; assigned only by Init and read for its current weight, unit and time
        /// zone.
        /// </summary>
        private Models.Dog _dog;

        private Common.UnitOfMeasure.WeightUnit _weightUnit = Common.UnitOfMeasure.WeightUnit.Kilogram;
        private ITimeNow _timeNow;
        private IPlatformTimeZone _platformTimeZone;
        private ITimeZoneProvider _timeZoneProvider;

        public IdealWeightEditPageModel()
        {
            _timeNow = AlviVelIoC.Resolve<ITimeNow>();
            _platformTimeZone = AlviVelIoC.Resolve<IPlatformTimeZone>();
            _timeZoneProvider = AlviVelIoC.Resolve<ITimeZoneProvider>();

            KgCommand = BaseCommand.FromAction(p => SwitchToKg());
            LbCommand = BaseCommand.FromAction(p => SwitchToLb());
            SaveCommand = BaseCommand.FromTask(t => Save());

            // Options are formatted with the current culture, so the decimal separator matches
            // what Init searches for and what WeeklyWeightChangeValue parses back; in a
            // comma-decimal culture they read "1,5%" and so on.
            _weeklyWeightChangeOptions = new System.Collections.Generic.List<string>()
            {
                1.ToString("0.0") + "%",
                1.5.ToString("0.0") + "%",
                2.ToString("0.0") + "%"
            };

            // The field is always still unassigned at this point, so the constructor always loads
            // the dog selected in the header page model.
            if (_dog == null)
            {
                var headerViewModel = AlviVelIoC.Resolve<DogSelectorPageModel>();
                Init(headerViewModel?.SelectedDog);
            }
        }

        public void Init(Models.Dog dog)
        {
            _dog = dog;

            // The dog stores the rate as a fraction; 0.015 becomes 1.5 here so it can be matched
            // against the percent options.
            var weightChangeRatePercent = _dog.ProportionalWeeklyChange * 100.0;

            WeightUnit = _dog?.WeightUnit_Common;
            // The dog's ideal weight is held in kilograms, so it is converted only when the dog's
            // unit is pounds.
            var idealWeightValue = WeightUnit == Common.UnitOfMeasure.WeightUnit.Kilogram
                ? _dog.IdealWeightKg
                : Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Kilogram, _dog.IdealWeightKg)
                    .In(WeightUnit);

            // This also refreshes the text field but does not recompute the rate; that happens
            // when the selected rate is assigned just below, once the dog, unit and weight are all
            // in place.
            IdealWeightValue = idealWeightValue;

            // Picks the option whose text begins with the stored percent, so 1.5 gives "1.5%"; a
            // rate that matches no option leaves the selection empty and WeeklyWeightChangeValue
            // then reads 0.
            WeeklyWeightChangeSelectedText = WeeklyWeightChangeOptions.SingleOrDefault(o =>
                o.StartsWith(weightChangeRatePercent.ToString("0.0"))) ?? "";
        }

        public Common.UnitOfMeasure.WeightUnit WeightUnit
        {
            get { return _weightUnit; }
            // The notifications fire even when the unit is unchanged, because the SetField result
            // is not checked, so the text, the toggle states and the rounded weight always
            // refresh.
            set
            {
                SetField(ref _weightUnit, value);

                OnPropertyChanged(nameof(IdealWeightValueString));
                OnPropertyChanged(nameof(DisplayWeight));
                OnPropertyChanged(nameof(IsKgSelected));
                OnPropertyChanged(nameof(IsLbSelected));
            }
        }

        public bool IsKgSelected => WeightUnit == Common.UnitOfMeasure.WeightUnit.Kilogram;

        public bool IsLbSelected => WeightUnit == Common.UnitOfMeasure.WeightUnit.Pound;

        private double _idealWeightValue;

        public double IdealWeightValue
        {
            get { return _idealWeightValue; }

            set
            {
                // Writes the text's backing field directly rather than using its setter, so the
                // text is not reparsed and the rate is not recalculated; the text shows the
                // one-decimal value from WeightHelper, and zero or less shows an empty field.
                if (SetField(ref _idealWeightValue, value))
                {
                    _idealWeightValueString = DisplayWeight > 0 ? DisplayWeight.ToString() : string.Empty;
                    OnPropertyChanged(nameof(IdealWeightValueString));
                }
            }
        }


        /// <summary>
        /// Rounded only for display; IdealWeightValue keeps full precision for conversion and
        /// saving.
        /// </summary>
        public double DisplayWeight => WeightHelper.RoundToOneDecimalPlace(IdealWeightValue);

        private string _idealWeightValueString;

        public string IdealWeightValueString
        {
            get { return _idealWeightValueString; }
            set
            {
                if (SetField(ref _idealWeightValueString, value))
                {
                    // Only digits and the culture's decimal separator are accepted, so a sign,
                    // group separators or surrounding spaces make the parse fail, and a failed or
                    // empty parse leaves 0. The value's backing field is written directly so the
                    // user's text is not reformatted while they type.
                    double.TryParse(value, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out double idealWeightValue);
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
                    // Takes the text before the percent sign, so "1.5%" gives 1.5, parsed with the
                    // same current culture the options were formatted with.
                    return double.Parse(WeeklyWeightChangeSelectedText.Split('%')[0]);
                }
                else
                {
                    return 0;
                }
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
                else
                {
                    return "";
                }

            }
        }

        private string _weeklyWeightChangeSelectedText;
        public string WeeklyWeightChangeSelectedText
        {
            get
            {
                return _weeklyWeightChangeSelectedText;
            }
            set
            {
                SetField(ref _weeklyWeightChangeSelectedText, value);
                OnPropertyChanged(nameof(WeeklyWeightChangeValueString));
                CalculateWeightChangeRate();
            }
        }

        private System.Collections.Generic.List<string> _weeklyWeightChangeOptions;
        public System.Collections.Generic.List<string> WeeklyWeightChangeOptions => _weeklyWeightChangeOptions;

        private double _actualWeightChangeRate;
        public double ActualWeightChangeRate
        {
            // Stored unrounded but read rounded to two places, so a unit switch converts the
            // rounded figure.
            get => WeightHelper.RoundToTwoDecimalPlaces(_actualWeightChangeRate);
            set
            {
                SetField(ref _actualWeightChangeRate, value);
                OnPropertyChanged(nameof(ActualWeightChangeRateString));
            }
        }

        public string ActualWeightChangeRateString => ActualWeightChangeRate.ToString();

        private string _idealWeightAimPromptLine1;
        public string IdealWeightAimPromptLine1
        {
            get => _idealWeightAimPromptLine1;
            set => SetField(ref _idealWeightAimPromptLine1, value);
        }

        private bool _isChangeRateCalculated;
        public bool IsChangeRateCalculated
        {
            get => _isChangeRateCalculated;
            set => SetField(ref _isChangeRateCalculated, value);
        }

        private bool _isSaveEnabled;
        public bool IsSaveEnabled
        {
            get => _isSaveEnabled;
            set => SetField(ref _isSaveEnabled, value);
        }

        private string _validationMessage;
        public string ValidationMessage
        {
            get { return _validationMessage; }
            set { SetField(ref _validationMessage, value); }
        }

        public ICommand KgCommand { get => GetField<ICommand>(); set => SetField(value); }
        public ICommand LbCommand { get => GetField<ICommand>(); set => SetField(value); }

        /// <summary>
        /// Converts while the old unit is still set and changes the unit last, so its notifications
        /// show the converted values. A zero or blank weight stays zero. The rate is converted, not
        /// recomputed.
        /// </summary>
        public void SwitchToKg()
        {
            if (WeightUnit == Common.UnitOfMeasure.WeightUnit.Kilogram)
            {
                return;
            }

            if (IdealWeightValue > 0)
            {
                IdealWeightValue = Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Pound, IdealWeightValue).In(Common.UnitOfMeasure.WeightUnit.Kilogram);
            }

            ActualWeightChangeRate = Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Pound, ActualWeightChangeRate).In(Common.UnitOfMeasure.WeightUnit.Kilogram);

            WeightUnit = Common.UnitOfMeasure.WeightUnit.Kilogram;
        }

        public void SwitchToLb()
        {
            if (WeightUnit == Common.UnitOfMeasure.WeightUnit.Pound)
            {
                return;
            }

            if (IdealWeightValue > 0)
            {
                IdealWeightValue = Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Kilogram, IdealWeightValue).In(Common.UnitOfMeasure.WeightUnit.Pound);
            }

            ActualWeightChangeRate = Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Kilogram, ActualWeightChangeRate).In(Common.UnitOfMeasure.WeightUnit.Pound);

            WeightUnit = Common.UnitOfMeasure.WeightUnit.Pound;
        }

        public ICommand SaveCommand { get => GetField<ICommand>(); set => SetField(value); }

        /// <summary>
        /// Runs only when validation passes; a failed check leaves the modal open with
        /// ValidationMessage set.
        /// </summary>
        private async System.Threading.Tasks.Task Save()
        {
            if (IsValidIdealWeight())
            {
                var idealWeightKg = WeightUnit == Common.UnitOfMeasure.WeightUnit.Kilogram
                    ? IdealWeightValue
                    : Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Pound, IdealWeightValue).In(Common.UnitOfMeasure.WeightUnit.Kilogram);

                // The dog's current weight is in its own unit, so it is brought to kilograms
                // alongside the ideal weight.
                var weightKg = _dog.WeightUnit_Common == Common.UnitOfMeasure.WeightUnit.Kilogram
                    ? _dog.Weight
                    : Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Pound, _dog.Weight).In(Common.UnitOfMeasure.WeightUnit.Kilogram);

                // A zero ideal weight clears the rate choice, so the message carries a rate of 0.
                if (idealWeightKg == 0)
                {
                    WeeklyWeightChangeSelectedText = null;
                }

                var messenger = AlviVelIoC.Resolve<IMessenger>();

                // The percent is divided by 100 back to the fraction the dog stores, so 1.5
                // becomes 0.015.
                var message = new DogIdealWeightModalMessage(
                    _dog,
                    idealWeightKg,
                    WeeklyWeightChangeValue / 100.0,
                    weightKg,
                    WeightUnit,
                    DogIdealWeightModalMessage.Status.Changed);

                messenger.Send(message);

                // The message is sent before the modal is closed.
                await CancelModal();
            }
        }

        /// <summary>
        /// Recomputes the weekly change and the prompt from the current entry; called after every
        /// edit to the text or the rate.
        /// </summary>
        private void CalculateWeightChangeRate()
        {

            // IsValidIdealWeight also refreshes ValidationMessage and IsSaveEnabled as a side
            // effect, and a blank entry always takes the reset branch.
            if (IsValidIdealWeight() && !string.IsNullOrWhiteSpace(_idealWeightValueString))
            {
                IsChangeRateCalculated = true;

                var enteredIdealWeightKg = WeightUnit == Common.UnitOfMeasure.WeightUnit.Kilogram
                    ? IdealWeightValue
                    : Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Pound, IdealWeightValue).In(Common.UnitOfMeasure.WeightUnit.Kilogram);

                var weightKg = _dog.WeightUnit_Common == Common.UnitOfMeasure.WeightUnit.Kilogram
                    ? _dog.Weight
                    : Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Pound, _dog.Weight).In(Common.UnitOfMeasure.WeightUnit.Kilogram);

                var enteredIdealWeight = Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Kilogram, enteredIdealWeightKg);

                var weight = Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Kilogram, weightKg);

                // Uses the dog's time zone when one is returned, otherwise the device's, and takes
                // today's local date in it.
                var tz = _dog?.GetTimeZoneInfo(_timeZoneProvider, L) ?? _platformTimeZone.PlatformTimeZone;

                var date = _timeNow.LocalNow(tz).Date;

                // The percent is passed as a fraction, so 2.0 becomes 0.02.
                var idealWeight = new Common.Support.IdealWeight(enteredIdealWeight, date, weight, WeeklyWeightChangeValue / 100.0);

                // Uses one prompt when the current weight is already within one week's change of
                // the target, a gain prompt when the target is above the current weight, and the
                // default prompt otherwise.
                IdealWeightAimPromptLine1 = idealWeight.CurrentWeightIsWithinOneWeeksChange(weight)
                    ? DogsResources.SetIdealWeightAimChangePromptLine1
                    : enteredIdealWeightKg > weightKg
                        ? DogsResources.SetIdealWeightAimGainPromptLine1
                        : DogsResources.SetIdealWeightAimPromptLine1;

                // Expressed in the selected unit so the figure matches the entry.
                ActualWeightChangeRate = idealWeight.AbsoluteWeeklyWeightChange.In(WeightUnit);
            }
            else
            {
                // Clears the computed state so figures from an earlier valid entry do not remain.
                IsChangeRateCalculated = false;

                IdealWeightAimPromptLine1 = DogsResources.SetIdealWeightAimPromptLine1;
                ActualWeightChangeRate = 0;
            }
        }

        /// <summary>
        /// Returns the verdict and also writes ValidationMessage and IsSaveEnabled. With
        /// showValidationMessage false, only the weight check runs and no message is set.
        /// </summary>
        public bool IsValidIdealWeight(bool showValidationMessage = true)
        {
            ValidationMessage = null;

            DogValidator validator = new DogValidator(0);
            var weightUnit = WeightHelper.ConvertCommonWeightUnitToLegacy(WeightUnit);
            var result = validator.ValidateWeight(IdealWeightValue, weightUnit);

            if (showValidationMessage)
            {
                // A non-blank entry that fails the weight check shows that check's message;
                // otherwise the ideal-weight check runs on the raw text, the value and the chosen
                // rate.
                if (!string.IsNullOrWhiteSpace(_idealWeightValueString) &&
                    !result.IsValid)
                {
                    ValidationMessage = result.Message;
                }
                else
                {
                    // Zeroing the error count drops whatever the first check recorded, for example
                    // for a blank entry parsed as 0, before ValidateIdealWeight runs.
                    validator.TotalErrors = 0;
                    var checkIdealWeight = validator.ValidateIdealWeight(_idealWeightValueString, IdealWeightValue, WeeklyWeightChangeSelectedText);
                    if (!checkIdealWeight.IsValid)
                    {
                        ValidationMessage = checkIdealWeight.Message;
                    }
                }
            }

            // Save is enabled from the same result that is returned.
            IsSaveEnabled = validator.Valid;
            return validator.Valid;
        }
    }
}
