/*
 * Modal warning about an adult dog's weight drifting from its baseline. Init requires a domain dog
 * with a baseline weight and fills two gender-specific localized lines, the first showing the
 * baseline date. Cancel pops the modal, and Continue hands navigation to a
 * BodyConditionManagerPageModel. Reset makes the current weight the new baseline dated today in
 * the dog's zone, saves the dog locally, sends a Changed profile message, then closes the modal on
 * the main thread. The parameterless constructor resolves every dependency from AlviVelIoC.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Enums;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Support;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Localize.Time;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.TimeZoneProvider;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using AlviVel.Xamvvm.Core;
using AlviVel.Common.Interfaces.Mapping;

namespace AlviVel.Mobile.PageModels.Dogs.Weight
{
    public class WeightChangeWarningPageModel : AlviVelPageModel
    {
        /// <summary>
        /// Set only by Init; Reset does nothing while it is null.
        /// </summary>
        private Common.Domain.Dog _dog;
        private IPlatformTimeZone _platformTimeZone;
        private ITimeNow _timeNow;
        private ITimeZoneProvider _timeZoneProvider;
        private ILocalisedDateTimeProvider _localisedDateTimeProvider;
        private IMessenger _messenger;
        private IAlviVelDatabase _alviVelDatabase;
        private readonly IMap _mapper;

        public WeightChangeWarningPageModel()
            : this(AlviVelIoC.Resolve<IPlatformTimeZone>(),
                  AlviVelIoC.Resolve<ITimeNow>(),
                  AlviVelIoC.Resolve<ITimeZoneProvider>(),
                  AlviVelIoC.Resolve<ILocalisedDateTimeProvider>(),
                  AlviVelIoC.Resolve<IMessenger>(),
                  AlviVelIoC.Resolve<IAlviVelDatabase>(),
                  AlviVelIoC.Resolve<IMap>()
                  )
        {
        }

        public WeightChangeWarningPageModel(IPlatformTimeZone platformTimeZone,
            ITimeNow timeNow,
            ITimeZoneProvider timeZoneProvider,
            ILocalisedDateTimeProvider localisedDateTimeProvider,
            IMessenger messenger,
            IAlviVelDatabase alviVelDatabase,
            IMap mapper)
        {
            _platformTimeZone = platformTimeZone;
            _timeNow = timeNow;
            _timeZoneProvider = timeZoneProvider;
            _localisedDateTimeProvider = localisedDateTimeProvider;
            _messenger = messenger;
            _alviVelDatabase = alviVelDatabase;
            _mapper = mapper;

            // Cancel and Continue are async void and wrapped in plain actions, so the commands do
            // not await them; Reset is wrapped as a task.
            CancelCommand = BaseCommand.FromAction(t => { Cancel(); });
            ContinueCommand = BaseCommand.FromAction(t => { Continue(); });
            ResetCommand = BaseCommand.FromTask(t => Reset());
        }

        public void Init(Common.Domain.Dog dog)
        {
            // Both argument checks run before any field or message is set, so a failed Init leaves
            // the page unchanged.
            if (dog == null)
            {
                throw new ArgumentNullException(nameof(dog));
            }

            if (!dog.BaselineWeight.HasValue)
            {
                throw new ArgumentException("Dog has no baseline weight", nameof(dog));
            }

            var baselineWeightCreatedAt = dog.BaselineWeight.Value.SetOn;

            var isFemale = dog.Gender == Gender.Female;

            MessageLine1 = isFemale ? DogsResources.WeightChangeMessageLine1Female : DogsResources.WeightChangeMessageLine1Male;
            // The gender-specific template is chosen first, then its placeholder is filled with
            // the baseline date as a long date.
            MessageLine1 = string.Format(MessageLine1, _localisedDateTimeProvider.Get(baselineWeightCreatedAt, DateTimeViewFormat.LongDate));
            MessageLine2 = isFemale ? DogsResources.WeightChangeMessageLine2Female : DogsResources.WeightChangeMessageLine2Male;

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

        public async void Cancel()
        {
            try
            {
                // An ArgumentOutOfRangeException from the pop is swallowed; any other exception is
                // logged and not rethrown.
                await this.PopModalPageAsync<WeightChangeWarningPageModel>();
            }
            catch (ArgumentOutOfRangeException)
            {
                //Do nothing
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
            }
        }

        public async void Continue()
        {
            // A page model is resolved from the container on each call, and this page is passed to
            // it.
            await AlviVelIoC.Resolve<BodyConditionManagerPageModel>().NavigateToNextPage(this);
        }

        public async Task Reset()
        {
            // The save is awaited before the modal is closed, and the close is posted to the main
            // thread.
            await ResetBackgroundWeightToCurrentWeight(_dog);
            Device.BeginInvokeOnMainThread(() => { Cancel(); });
        }

        private async Task ResetBackgroundWeightToCurrentWeight(Common.Domain.Dog dog)
        {
            if (dog == null)
            {
                return;
            }

            // The domain dog goes through the legacy mapper and then _mapper to become the client
            // model that the repository stores.
            var mapper = new LegacyMapper(_timeNow);
            var clientDog = _mapper.MapTo<Models.Dog>(mapper.ToLegacyDog(dog));
            var baselineWeight = new BaselineWeight(dog.Weight, DateNowInDogsTimeZone(dog));
            // The baseline is stored in kilograms whatever the dog's unit, so a current weight of
            // 12 kg gives BaselineWeightKg 12.
            clientDog.BaselineWeightKg = baselineWeight.Weight.In(WeightUnit.Kilogram);
            clientDog.BaselineWeightSetAtDate = baselineWeight.SetOn;
            clientDog.IsDirty = true;
            await _alviVelDatabase.DogRepository.InsertOrUpdateDog(clientDog);
            // Sent without a sender, on the current thread, after the save completes.
            _messenger.Send(new DogProfileMessage(clientDog, DogProfileMessage.Status.Changed));
        }

        private Date DateNowInDogsTimeZone(Common.Domain.Dog dog)
        {
            // Throws on null; when the provider returns no zone, today's date is taken in the
            // platform zone.
            if (dog == null)
            {
                throw new ArgumentNullException(nameof(dog));
            }
            var dogsTimeZone = _timeZoneProvider.CreateTimeZoneInfo(dog.Settings.TimeZoneName.Value)
                ??
                _platformTimeZone.PlatformTimeZone;

            return _timeNow.DateNow(dogsTimeZone);
        }
    }
}
