/*
 * Produces the heading text and the flashing image for the GPS transition indicator. When turning
 * on, SetHeadingSectionForNow shows a countdown based on a latched expected-message time, and when
 * not turning on it clears everything. FlipImage alternates the image on each call for the given
 * IndicatorState.
 */
using System.Runtime.CompilerServices;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog.DogFinder;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Location;
using AlviVel.Mobile.UI.Services.Location.TimeLanguage;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public class GpsTransitionIndicatorViewModel : BasePageModel, IGpsTransitionIndicatorViewModel
    {
        /// <summary>
        /// Added to the latched expected time before the countdown text is built, so an expected
        /// time T becomes T plus 2 seconds.
        /// </summary>
        private const int ExpectedLatencyInSeconds = 2;

        private readonly ILocationTimeLanguage _locationTimeLanguage;
        private readonly ITimeNow _timeNow;
        
        private bool _isProgressIndicatorFlashingOn;
        /// <summary>
        /// Holds the first expected time seen while turning on. It is cleared only when
        /// SetHeadingSectionForNow is called with isTurningOn false.
        /// </summary>
        private Maybe<UtcTime> _nextMessageExpectedAtForTurningOnMaybe = Maybe<UtcTime>.Nothing;

        public GpsTransitionIndicatorViewModel(
            ILocationTimeLanguage locationTimeLanguage,
            ITimeNow timeNow)
        {
            _locationTimeLanguage = locationTimeLanguage;
            _timeNow = timeNow;
        }

        public GpsTransitionIndicatorHeadingSection HeadingSection
        {
            get => GetField<GpsTransitionIndicatorHeadingSection>();
            private set => SetField(value);
        }

        public string ImageSource
        {
            get => GetField<string>();
            private set => SetField(value);
        }

        public void SetHeadingSectionForNow(bool isTurningOn, UtcTime nextMessageExpectedAt)
        {
            if (isTurningOn)
            {
                var nextExpectedAt = LatchAndGetNextExpectedAt(nextMessageExpectedAt);
            
                // Once we display "Expecting contact soon", we can't downgrade that subtitle to a normal one
                if (HeadingSection is GpsTransitionIndicatorHeadingSection.ContactSurpassed == false)
                {
                    // Later calls that pass a different nextMessageExpectedAt still count down to
                    // the latched time.
                    HeadingSection = _locationTimeLanguage.GetTurningOnHeadingSection(
                        _timeNow.UtcNow,
                        AddExpectedLatency(nextExpectedAt, ExpectedLatencyInSeconds));
                }
            }
            else
            {
                // Turning off resets both the heading and the latch, so the next turning-on phase
                // latches a fresh time.
                HeadingSection = new GpsTransitionIndicatorHeadingSection.Blank();
                _nextMessageExpectedAtForTurningOnMaybe = Maybe<UtcTime>.Nothing;
            }
        }

        public void FlipImage(IndicatorState indicatorState)
        {
            // The flash state flips before it is read: the first call passes true, the second
            // false, and so on.
            ImageSource = IndicatorDisplayService.GetImageSource(indicatorState, ToggleIndicator());
        }
        
        private bool ToggleIndicator()
        {
            _isProgressIndicatorFlashingOn = !_isProgressIndicatorFlashingOn;
            return _isProgressIndicatorFlashingOn;
        }

        private UtcTime LatchAndGetNextExpectedAt(UtcTime nextMessageExpectedAt)
        {
            // A time that is already latched takes precedence over the argument.
            if (_nextMessageExpectedAtForTurningOnMaybe.IsNothing())
            {
                _nextMessageExpectedAtForTurningOnMaybe = nextMessageExpectedAt.ToMaybe();
            }

            return _nextMessageExpectedAtForTurningOnMaybe.Value;
        }

        internal static UtcTime AddExpectedLatency(UtcTime utcTime, int expectedLatencyInSeconds) =>
            utcTime.AddSeconds(expectedLatencyInSeconds);
    }
}
