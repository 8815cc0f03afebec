/*
 * Weight wizard: the dog's weight is the difference between a combined you-and-dog reading and the
 * user's own reading. Each string setter parses its reading and recomputes WeightValue and
 * IsValid. The base validator is reached only when both readings are positive, both are under 1000
 * and the combined reading is the larger. An invalid pair zeroes the weight and shows "?" in its
 * place.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.AwardService.Core.Awarding;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class WeightWizardComponentViewModel : WeightBaseComponentViewModel
    {
        public WeightWizardComponentViewModel(
            IMap mapper,
            IValvoLiodk sdk,
            ILogger logger,
            ITimeNow timeNow,
            IModalService modalService,
            IAwardClientApi awardClientApi,
            ITimeZoneProvider timeZoneProvider,
            IPlatformTimeZone platformTimeZone,
            IApplicationState applicationState,
            LifeStageCalculator lifeStageCalculator,
            IDevicePlatformService devicePlatformService,
            IMainThreadInvoker mainThreadInvoker) : base(sdk, mapper, logger, timeNow, modalService, awardClientApi, timeZoneProvider, platformTimeZone, applicationState, lifeStageCalculator, devicePlatformService, mainThreadInvoker)
        {
            // Swaps this wizard for the direct-entry view model through SwitchEntryMode.
            SwitchWeightCommand = new BaseCommand(o => SwitchEntryMode<WeightComponentViewModel>());
        }

        protected override async Task Init()
        {
            await base.Init();

            WeightErrorString = string.Empty;
            PageTitle = DogsResources.WeightSelectorWeightWizardTitle;
        }

        double _youWeightValue;
        /// <summary>
        /// Rounded to one decimal place for display. A reading of zero shows as an empty string.
        /// </summary>
        public double YouWeightValue => WeightHelper.RoundToOneDecimalPlace(_youWeightValue);

        public string YouWeightValueString
        {
            get => YouWeightValue > 0 ? $"{YouWeightValue:0.0}" : "";
            set
            {
                // Either reading may still be zero while the user is typing.
                // CalculateFromCombinedWeight then marks the pair invalid.
                _youWeightValue = WeightHelper.ConvertStringToDouble(value);
                CalculateFromCombinedWeight();
            }
        }

        double _youAndDogWeightValue;
        public double YouAndDogWeightValue => WeightHelper.RoundToOneDecimalPlace(_youAndDogWeightValue);

        public string YouAndDogWeightValueString
        {
            get => YouAndDogWeightValue > 0 ? $"{YouAndDogWeightValue:0.0}" : "";
            set
            {
                _youAndDogWeightValue = WeightHelper.ConvertStringToDouble(value);
                CalculateFromCombinedWeight();
            }
        }

        void CalculateFromCombinedWeight()
        {
            // For example, 85.4 combined minus 70.2 own gives 15.2.
            WeightValue = WeightHelper.RoundToOneDecimalPlace(_youAndDogWeightValue - _youWeightValue);

            // Repeats the override's range checks and then calls IsValidWeight with its default of
            // true, so the validator's message is shown for a plausible pair.
            IsValid = _youAndDogWeightValue > 0 &&
                       _youWeightValue > 0 &&
                       _youAndDogWeightValue < 1000 &&
                       _youWeightValue < 1000 &&
                       _youAndDogWeightValue > _youWeightValue &&
                       IsValidWeight();

            if (IsValid)
            {
                // Writing the display string parses the value back into the backing field and
                // re-runs validation without a message.
                DisplayWeightString = WeightValue.ToString();
            }
            else
            {
                // Zero makes DisplayWeightString fall back to the "?" error string.
                WeightValue = 0;
                WeightErrorString = "?";
            }
        }

        /// <summary>
        /// Range checks come first, so the base validator, which also clears or sets
        /// ValidationMessage, runs only for a plausible pair.
        /// </summary>
        protected override bool IsValidWeight(bool showValidationMessage = true)
        {
            return _youAndDogWeightValue > 0 && _youWeightValue > 0 && _youAndDogWeightValue < 1000 && _youWeightValue < 1000 && _youAndDogWeightValue > _youWeightValue && base.IsValidWeight(showValidationMessage);
        }

        /// <summary>
        /// Also zeroes both readings, so both string getters return empty.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            _youWeightValue = _youAndDogWeightValue = 0;
            WeightErrorString = string.Empty;
        }
    }
}
