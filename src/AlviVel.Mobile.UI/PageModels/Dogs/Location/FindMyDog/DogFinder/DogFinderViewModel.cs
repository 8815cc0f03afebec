/*
 * Points the user toward the dog by combining the latest compass heading, the dog's last known
 * position and the phone's current location into PointerData for the view. Start and Stop attach
 * and detach the compass handler. UpdateDogPosition and that handler each store their input in a
 * Maybe field, then call UpdateForDog only once the other input exists. UpdateForDog runs
 * DeterminePointerData in the background behind ActIfNotBusy, and DeterminePointerData fetches the
 * phone location and assigns the result.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using AlviVel.Common.Async;
using AlviVel.Common.Locking;
using AlviVel.Mobile.UI.Services.DeviceLocator;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Location.DogFinder;
using AlviVel.Xamvvm.Core;
using AlviVel.Common.Logging;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Common.Location;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog.DogFinder
{
    public class DogFinderViewModel : BasePageModel
    {
        private readonly IPhoneGeoLocationService _phoneGeoLocationService;
        private readonly IRotationFromAzimuthService _imageRotationCalculator;
        private readonly INaturalLanguageService _naturalLanguageService;
        private readonly ILogger _logger;

        /// <summary>
        /// Neither Maybe field is ever cleared, so once both have been set, every further input
        /// triggers an update.
        /// </summary>
        private Maybe<GeoPoint> _positionOfDog = Maybe<GeoPoint>.Nothing;
        private Maybe<CompassData> _compassData = Maybe<CompassData>.Nothing;
        /// <summary>
        /// Compass-driven and dog-position-driven updates share this lock, so all of their
        /// background calculations pass through one ActIfNotBusy gate.
        /// </summary>
        private readonly BypassLock _compassActionBypassLock = new BypassLock();

        public DogFinderViewModel(
            IPhoneGeoLocationService phoneGeoLocationService,
            IRotationFromAzimuthService imageRotationCalculator,
            INaturalLanguageService naturalLanguageService,
            ILogger logger)
        {
            _phoneGeoLocationService = phoneGeoLocationService;
            _imageRotationCalculator = imageRotationCalculator;
            _naturalLanguageService = naturalLanguageService;
            _logger = logger;

            // Only DeterminePointerData replaces this. With no compass readings, for example on a
            // device lacking a compass, it stays pending.
            PointerData = new PointerData.PendingCompassReading();
        }

        public PointerData PointerData
        {
            get => GetField<PointerData>();
            set => SetField(value);
        }

        public async Task UpdateDogPosition(GeoPoint positionOfDog)
        {
            // Stored first so the next compass reading uses it, even when no reading has arrived
            // yet.
            _positionOfDog = positionOfDog.ToMaybe();

            await _compassData.Do(async compassData =>
            {
                await UpdateForDog(compassData, positionOfDog);
            });
        }

        public void Start()
        {
            // Removing before adding keeps repeated Start calls from subscribing the handler
            // twice.
            Compass.ReadingChanged -= CompassOnReadingChanged;
            Compass.ReadingChanged += CompassOnReadingChanged;

            try
            {
                if (!Compass.IsMonitoring)
                {
                    // The second argument asks Xamarin.Essentials to apply its low-pass filter to
                    // the heading. The IsMonitoring check avoids starting the sensor twice.
                    Compass.Start(SensorSpeed.Default, true);
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
        }

        public void Stop()
        {
            try
            {
                // On a device without a compass this throws FeatureNotSupportedException. The
                // exception is ignored so the handler is still detached.
                Compass.Stop();
            }
            catch (FeatureNotSupportedException)
            {
            }

            Compass.ReadingChanged -= CompassOnReadingChanged;
        }

        private PointerData.Complete GetViewModel(Xamarin.Essentials.Location locationOfPhone, GeoPoint dogLocation, double headingMagneticNorthInDegrees)
        {
            var distanceBetweenDogAndUserInKilometres = Xamarin.Essentials.Location.CalculateDistance(
                locationOfPhone.Latitude, locationOfPhone.Longitude,
                dogLocation.Latitude, dogLocation.Longitude,
                DistanceUnits.Kilometers);

            var bearingToDogVsPhone = _imageRotationCalculator.GetImageRotationInDegrees(
                dogLocation, locationOfPhone, headingMagneticNorthInDegrees);

            // Converted to whole metres by truncation: 0.1234 km becomes 123.4 m and then 123.
            var distanceBetweenDogAndUserInMetres = (int) Distance
                .From(DistanceUnit.Kilometre, distanceBetweenDogAndUserInKilometres)
                .In(DistanceUnit.Metre);

            var dogRelativeToPhone = GetDogRelativeToPhone(
                Distance.From(DistanceUnit.Metre, distanceBetweenDogAndUserInMetres),
                dogLocation.Accuracy,
                bearingToDogVsPhone);

            return new PointerData.Complete(dogRelativeToPhone, bearingToDogVsPhone);
        }

        private DogRelativeToPhone GetDogRelativeToPhone(
            Distance distanceBetweenDogAndUser,
            Distance accuracyOfDogsGeoPoint,
            double bearingToDogVsPhone)
        {
            var naturalLanguageDistanceDisplay = _naturalLanguageService.GetDistanceTerms(distanceBetweenDogAndUser);

            // Chooses TooClose when the dog may lie within the uncertainty of its own fix.
            // Otherwise InRange carries the bearing into its message.
            var dogRelativeToPhone = IsTooClose(
                distanceBetweenDogAndUser, accuracyOfDogsGeoPoint)
                    ? (DogRelativeToPhone) new DogRelativeToPhone.TooClose(naturalLanguageDistanceDisplay)
                    : new DogRelativeToPhone.InRange(
                        naturalLanguageDistanceDisplay, bearingToDogVsPhone);

            return dogRelativeToPhone;
        }

        private static bool IsTooClose(Distance distance, Distance accuracyOfDogsGeoPoint)
        {
            // Compared in metres against twice the accuracy: with 10 m accuracy, 20 m counts as
            // too close and 21 m does not.
            return distance.In(DistanceUnit.Metre) <= accuracyOfDogsGeoPoint.In(DistanceUnit.Metre) * 2;
        }

        private async void CompassOnReadingChanged(object sender, CompassChangedEventArgs e)
        {
            _compassData = e.Reading.ToMaybe();

            await _positionOfDog.Do(async dogPosition =>
            {
                await UpdateForDog(e.Reading, dogPosition);
            });
        }
        
        private async Task UpdateForDog(CompassData reading, GeoPoint positionOfDog)
        {
            // The calculation is started through BackgroundTasks under the label UpdateForDog,
            // inside the shared lock's ActIfNotBusy.
            await _compassActionBypassLock.ActIfNotBusy(async () => await new BackgroundTasks(_logger)
                .StartInBackground(() => DeterminePointerData(reading, positionOfDog), "UpdateForDog"));
        }

        private async Task DeterminePointerData(CompassData reading, GeoPoint positionOfDog)
        {
            var resultOfGetPhoneLocation = await _phoneGeoLocationService.GetLocationOfPhone(
                System.Threading.CancellationToken.None);

            // A failed lookup yields PhoneLocationUnknown. On success, the reading's
            // magnetic-north heading feeds the bearing calculation.
            PointerData = resultOfGetPhoneLocation.Succeeded
                ? (PointerData) GetViewModel(resultOfGetPhoneLocation.Data.Value, positionOfDog, reading.HeadingMagneticNorth)
                : new PointerData.PhoneLocationUnknown();
        }
    }
}
