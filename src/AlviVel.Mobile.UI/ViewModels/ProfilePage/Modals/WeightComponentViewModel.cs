/*
 * Direct weight entry: the user types the dog's weight and toggles between kilograms and pounds,
 * and the value is converted on each toggle. Init seeds the entry from the stored weight or, when
 * none is stored and a breed is known, from the midpoint of the breed's kilogram range. It also
 * picks either the edit title or a gendered onboarding title. The keyboard is shown on appearing
 * when the component is complete, and again when a reconnect message arrives. Init subscribes to
 * that message and OnDisappearing unsubscribes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Algorithms;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.Enums;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.AwardService.Core.Awarding;
using AlviVel.Mobile.Connections.API.Award;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Xamvvm.Core;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public class WeightComponentViewModel : WeightBaseComponentViewModel
    {
        readonly IMessenger _messenger;

        public WeightComponentViewModel(
            IMap mapper,
            IValvoLiodk sdk,
            ILogger logger,
            ITimeNow timeNow,
            IMessenger messenger,
            IModalService modalService,
            IAwardClientApi awardClientApi,
            ITimeZoneProvider timeZoneProvider,
            IPlatformTimeZone platformTimeZone,
            IApplicationState applicationState,
            LifeStageCalculator lifeStageCalculator,
            IDevicePlatformService devicePlatformService,
            IMainThreadInvoker mainThreadInvoker) : base(sdk, mapper, logger, timeNow, modalService, awardClientApi, timeZoneProvider, platformTimeZone, applicationState, lifeStageCalculator, devicePlatformService, mainThreadInvoker)
        {
            _messenger = messenger;

            KgCommand = new BaseCommand(p => SwitchToKg());
            LbCommand = new BaseCommand(p => SwitchToLb());
            SwitchWeightCommand = new BaseCommand(o => SwitchEntryMode<WeightWizardComponentViewModel>());
            ValidationMessage = null;

            // Kilograms are the default until Init copies the dog's own unit.
            InitialUnit = WeightUnit = WeightUnit.Kilogram;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            ShowKeyboard = PageModel.ComponentState == ComponentState.Complete;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            ShowKeyboard = false;
            _messenger.Unsubscribe<ReconnectedMessage>(this);
        }

        private void HandleConnectivityMessage(object sender, ReconnectedMessage message)
        {
            ShowKeyboard = true;
        }

        protected override async Task Init()
        {
            // Subscribed on every Init and removed in OnDisappearing, so reconnects only reopen
            // the keyboard while the page is showing.
            _messenger.Subscribe<ReconnectedMessage>(this, HandleConnectivityMessage);

            await base.Init();

            // A weight below Precision counts as unset. For example, a breed range of 20–30 kg
            // gives 25 kg, or about 55.1 lb when the dog's unit is pounds.
            if (Dog.DogBreed != null && Dog.Weight < Precision)
            {
                InitialWeight = (Dog.DogBreed.MinimumWeightKg + Dog.DogBreed.MaximumWeightKg) * 0.5;
                if (InitialUnit == WeightUnit.Pound)
                    InitialWeight = Common.UnitOfMeasure.Weight.From(Common.UnitOfMeasure.WeightUnit.Kilogram, InitialWeight).In(Common.UnitOfMeasure.WeightUnit.Pound);
            }

            // Both values go through their property setters, so bound displays refresh with the
            // seeded weight in the dog's unit.
            WeightUnit = InitialUnit;
            WeightValue = InitialWeight;

            PageTitle = (Mode == ProfileComponentMode.Edit) ? DogsResources.DogProfileModalWeightEditTitle : (Dog.IsFemale ? DogsResources.DogProfileModalWeightOnboardingTitleFemale : DogsResources.DogProfileModalWeightOnboardingTitleMale);

            // Validity is computed without a message, so a fresh page shows no error text.
            IsValid = IsValidWeight(false);
        }

        /// <summary>
        /// Does nothing if the unit is already kilograms. Otherwise it converts the current value
        /// from pounds, for example 22 lb to about 10 kg. A zero value stays zero.
        /// </summary>
        public void SwitchToKg()
        {
            if (WeightUnit == WeightUnit.Kilogram) return;

            WeightUnit = WeightUnit.Kilogram;

            if (WeightValue > 0)
            {
                WeightValue = WeightHelper.ConvertOldWeightValueToNewUnit(WeightValue, WeightUnit.Pound, WeightUnit.Kilogram);
            }
        }

        /// <summary>
        /// Mirrors SwitchToKg: a value of 10 kg becomes about 22 lb.
        /// </summary>
        public void SwitchToLb()
        {
            if (WeightUnit == WeightUnit.Pound) return;

            WeightUnit = WeightUnit.Pound;

            if (WeightValue > 0)
            {
                WeightValue = WeightHelper.ConvertOldWeightValueToNewUnit(WeightValue, WeightUnit.Kilogram, WeightUnit.Pound);
            }
        }

        /// <summary>
        /// Returns to an empty entry in kilograms. The zero value makes DisplayWeightString fall
        /// back to the now-empty error string.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            InitialWeight = WeightValue = 0;
            InitialUnit = WeightUnit = WeightUnit.Kilogram;
            WeightErrorString = string.Empty;
        }

        public ICommand KgCommand { get; }
        public ICommand LbCommand { get; }
    }
}
