/*
 * Holds the unit texts, segment limit and cutoffs that TimeDeltaAsString uses to render a period.
 * The two presets differ only in using contracted minute and second texts.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Services.Languages
{
    public class TimeDeltaNaturalLanguageConfiguration
    {
        public static TimeDeltaNaturalLanguageConfiguration Default(Maybe<int> segmentLimit) => new TimeDeltaNaturalLanguageConfiguration(
            new NaturalPluralityPair(CommonResources.UnitDaySingular, CommonResources.UnitDayPlural),
            new NaturalPluralityPair(CommonResources.UnitHourSingular, CommonResources.UnitHourPlural),
            new NaturalPluralityPair(CommonResources.UnitMinuteSingular, CommonResources.UnitMinutePlural),
            new NaturalPluralityPair(CommonResources.UnitSecondSingular, CommonResources.UnitSecondPlural),
            segmentLimit
        );

        public static TimeDeltaNaturalLanguageConfiguration DefaultContracted(Maybe<int> segmentLimit) => new TimeDeltaNaturalLanguageConfiguration(
            new NaturalPluralityPair(CommonResources.UnitDaySingular, CommonResources.UnitDayPlural),
            new NaturalPluralityPair(CommonResources.UnitHourSingular, CommonResources.UnitHourPlural),
            new NaturalPluralityPair(CommonResources.UnitMinuteContractedSingular, CommonResources.UnitMinuteContractedPlural),
            new NaturalPluralityPair(CommonResources.UnitSecondContractedSingular, CommonResources.UnitSecondContractedPlural),
            segmentLimit
        );

        /// <summary>
        /// Each cutoff is the largest floored total a unit may show before the next larger unit
        /// leads. With the defaults, periods up to 59 seconds lead with seconds, then up to 59
        /// minutes with minutes, then up to 23 hours with hours, and longer periods with days.
        /// </summary>
        public TimeDeltaNaturalLanguageConfiguration(NaturalPluralityPair dayPair, NaturalPluralityPair hourPair, NaturalPluralityPair minutePair,
            NaturalPluralityPair secondPair, Maybe<int> segmentLimit,
            int secondCutoff = 59, int minuteCutoff = 59, int hourCutoff = 23)
        {
            DayPair = dayPair;
            HourPair = hourPair;
            MinutePair = minutePair;
            SecondPair = secondPair;
            SegmentLimit = segmentLimit;

            SecondCutoff = secondCutoff;
            MinuteCutoff = minuteCutoff;
            HourCutoff = hourCutoff;
        }

        public NaturalPluralityPair DayPair { get; }

        public NaturalPluralityPair HourPair { get; }

        public NaturalPluralityPair MinutePair { get; }

        public NaturalPluralityPair SecondPair { get; }

        /// <summary>
        /// Nothing means no limit, so every segment from the leading unit down to seconds is shown.
        /// A value of 2 on a period led by hours shows hours and minutes.
        /// </summary>
        public Maybe<int> SegmentLimit { get; }

        // By default, put time as X days + Y hours + Z minutes + W seconds, assuming that is the largest time.
        public int SecondCutoff { get; }
        public int MinuteCutoff { get; }
        public int HourCutoff { get; }
    }
}
