/*
 * Describes where the dog is relative to the phone as three display strings: Unit, Value and
 * Message. The abstract base has a protected constructor, so instances come from TooClose or
 * InRange. Both take the value and the upper-cased unit from the natural-language distance and
 * differ only in how Message is set.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Location.DogFinder;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog.DogFinder
{
    public abstract class DogRelativeToPhone
    {
        public string Unit { get; protected set; }

        public string Value { get; protected set; }

        public string Message { get; protected set; }

        protected DogRelativeToPhone() { }

        public class TooClose : DogRelativeToPhone
        {
            public TooClose(NaturalLanguageDistance naturalLanguageDistanceDisplay)
            {
                Unit = naturalLanguageDistanceDisplay.Unit.ToUpper();
                Value = naturalLanguageDistanceDisplay.Value;
                Message = LocationResources.DogFinderTooClose;
            }
        }

        public class InRange : DogRelativeToPhone
        {
            public InRange(NaturalLanguageDistance naturalLanguageDistanceDisplay, double bearingToDogVsPhone)
            {
                Unit = naturalLanguageDistanceDisplay.Unit.ToUpper();
                Value = naturalLanguageDistanceDisplay.Value;
                // The message is derived from the bearing, so it follows the pointer direction
                // instead of being fixed text.
                Message = DegreeToMessageConversionService.Convert(bearingToDogVsPhone);
            }
        }
    }
}
