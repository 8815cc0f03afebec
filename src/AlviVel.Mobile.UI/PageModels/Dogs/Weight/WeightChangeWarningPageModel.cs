/*
 * Shows a warning that a dog's weight has moved away from its recorded baseline and lets the user
 * close it, go on, or make the current weight the new baseline. Init must run with a dog that has
 * a baseline weight before the commands are used, because it stores the dog and fills both message
 * lines. Continue hands control to the shared BodyConditionManagerPageModel. Reset converts the
 * domain dog through a legacy model into a client Models.Dog, sets its baseline to today's weight,
 * saves it, broadcasts a DogProfileMessage and then closes the modal on the main thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Localize.Time;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using Dog = AlviVel.Common.Domain.Dog;
using Device = Xamarin.Forms.Device;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight
{
    public class WeightChangeWarningPageModel : AlviVelPageModel
    {
        /// <summary>
        /// Set only by Init and null until then; Reset still runs with a null dog because
        /// ResetBackgroundWeightToCurrentWeight returns early and writes nothing.
        /// </summary>
        private Dog _dog;

        private readonly IPlatformTimeZone _platformTimeZone;
        private readonly ITimeNow _timeNow;
        private readonly ITimeZoneProvider _timeZoneProvider;
        private readonly ILocalisedDateTimeProvider _localisedDateTimeProvider;
        private readonly IMessenger _messenger;
        private readonly IAlviVelDatabase _alviVelDatabase;
        private readonly IModalService _modalService;
        private readonly IMap _mapper;
        private readonly BodyConditionManagerPageModel _managerPageModel;

        /// <summary>
        /// Resolves each dependency from the static provider and passes them to the main
        /// constructor in its parameter order.
        /// </summary>
        public WeightChangeWarningPageModel()
            : this
            (
                StaticServiceProvider.GetRequiredService<IPlatformTimeZone>(),
                StaticServiceProvider.GetRequiredService<ITimeNow>(),
                StaticServiceProvider.GetRequiredService<ITimeZoneProvider>(),
                StaticServiceProvider.GetRequiredService<ILocalisedDateTimeProvider>(),
                StaticServiceProvider.GetRequiredService<IMessenger>(),
                StaticServiceProvider.GetRequiredService<IAlviVelDatabase>(),
                StaticServiceProvider.GetRequiredService<IMap>(),
                StaticServiceProvider.GetRequiredService<IModalService>(),
                StaticServiceProvider.GetRequiredService<BodyConditionManagerPageModel>()
            )
        {
        }

        public WeightChangeWarningPageModel(
            IPlatformTimeZone platformTimeZone,
            ITimeNow timeNow,
            ITimeZoneProvider timeZoneProvider,
            ILocalisedDateTimeProvider localisedDateTimeProvider,
            IMessenger messenger,
            IAlviVelDatabase alviVelDatabase,
            IMap mapper,
            IModalService modalService,
            BodyConditionManagerPageModel managerPageModel)
        {
            _platformTimeZone = platformTimeZone;
            _timeNow = timeNow;
            _timeZoneProvider = timeZoneProvider;
            _localisedDateTimeProvider = localisedDateTimeProvider;
            _messenger = messenger;
            _alviVelDatabase = alviVelDatabase;
            _mapper = mapper;
            _modalService = modalService;
            _managerPageModel = managerPageModel;

            // Each command ignores its parameter.
            CancelCommand = new BaseCommand(t => Cancel());
            ContinueCommand = new BaseCommand(t => Continue());
            ResetCommand = new BaseCommand(t => Reset());
        }

        public void Init(Dog dog)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            // The baseline date is needed for the first message line, so a dog without a baseline
            // is rejected before any state changes.
            if (! dog.BaselineWeight.HasValue) throw new ArgumentException("Dog has no baseline weight", nameof(dog));


            var dogBaselineWeightDate = dog.BaselineWeight.Value.SetOn;
            var isFemale = dog.Gender == Common.Enums.Gender.Female;

            MessageLine1 = isFemale ? DogsResources.WeightChangeMessageLine1Female : DogsResources.WeightChangeMessageLine1Male;
            // The gender-specific template chosen above holds a format placeholder, which is
            // filled here with the baseline date in long-date form, so the template must be
            // assigned first.
            MessageLine1 = string.Format(MessageLine1, _localisedDateTimeProvider.Get(dogBaselineWeightDate, DateTimeViewFormat.LongDate));
            MessageLine2 = isFemale ? DogsResources.WeightChangeMessageLine2Female : DogsResources.WeightChangeMessageLine2Male;
            // Assigned only after both checks pass, so a failed Init keeps any earlier dog.
            _dog = dog;

        }

        public string MessageLine1
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string MessageLine2
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand CancelCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand ContinueCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        public ICommand ResetCommand
        {
            get => GetField<ICommand>();
            set => SetField(value);
        }

        /// <summary>
        /// An ArgumentOutOfRangeException from Pop is ignored without logging; any other exception
        /// is logged and not rethrown.
        /// </summary>
        public async void Cancel()
        {
            try
            {
                await _modalService.Pop(true);
            }
            catch (System.ArgumentOutOfRangeException)
            {
                // This is ok, ignore it
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
        }

        public async void Continue()
        {
            // Passes this page model as the current page so the manager can pick what follows.
            await _managerPageModel.NavigateToNextPage(this, null);
        }

        public async Task Reset()
        {
            await ResetBackgroundWeightToCurrentWeight(_dog);

            // Runs after the save and the message have completed, so the modal closes only once
            // the new baseline is stored.
            Device.BeginInvokeOnMainThread(() =>
            {
                Cancel();
            });
        }

        private async Task ResetBackgroundWeightToCurrentWeight(Dog dog)
        {
            if (dog == null) return;

            // The domain dog goes through the legacy model to reach the client Models.Dog that the
            // repository stores.
            var legacyMapper = new LegacyMapper(_timeNow);
            var legacyDog = legacyMapper.ToLegacyDog(dog);
            var clientDog = _mapper.MapTo<Models.Dog>(legacyDog);

            // The new baseline is the dog's current weight, dated today in the dog's own time zone
            // rather than the device's.
            var newBaselineWeight = new Common.Support.BaselineWeight(dog.Weight, DateNowInDogsTimeZone(dog));
            // Stored in kilograms whatever unit the weight was entered in; for example 22 lb is
            // converted to about 9.98 kg.
            clientDog.BaselineWeightKg = newBaselineWeight.Weight.In(Common.UnitOfMeasure.WeightUnit.Kilogram);
            clientDog.BaselineWeightSetAtDate = newBaselineWeight.SetOn;

            // Marks the client record as changed before it is written.
            clientDog.IsDirty = true;

            await _alviVelDatabase.DogRepository.InsertOrUpdateDog(clientDog);

            // shouldSaveChanges is false because the dog was already written by the call above.
            _messenger.Send(new DogProfileMessage(clientDog, DogProfileMessage.Status.UpdatedThroughBluetooth, shouldSaveChanges: false), null);
        }

        private Date DateNowInDogsTimeZone(Dog dog)
        {
            if (dog == null) throw new ArgumentNullException(nameof(dog));
            // When the provider returns null for the dog's time zone name, the device's platform
            // time zone is used for the date instead.
            var timeZoneInfo = _timeZoneProvider.CreateTimeZoneInfo(((NonEmptyString)dog.Settings.TimeZoneName).Value) ?? _platformTimeZone.PlatformTimeZone;
            return _timeNow.DateNow(timeZoneInfo);
        }
    }
}
