/*
 * Turns time periods, distances and dates into short localized phrases for display. ForTimeSince
 * picks a single unit and uses caller-supplied texts. GetApproximateTime and GetPreciseTime pass a
 * TimeDeltaNaturalLanguageConfiguration to TimeDeltaAsString, differ in how many unit segments
 * they allow, and uppercase the result. Distances and recent dates get simplified forms.
 */
using System;
using AlviVel.Common.Time;
using AlviVel.Common.UnitOfMeasure;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Distances;
using AlviVel.Mobile.UI.Services.Localize.Time;

namespace AlviVel.Mobile.UI.Services.Languages
{
    public class NaturalLanguageService : INaturalLanguageService
    {
        private readonly IDistanceUnitService _distanceUnitService;
        private readonly ITimeNow _timeNow;
        private readonly ILocalisedDateTimeProvider _dateTimeProvider;

        public NaturalLanguageService(IDistanceUnitService distanceUnitService, ITimeNow timeNow, ILocalisedDateTimeProvider dateTimeProvider)
        {
            _distanceUnitService = distanceUnitService;
            _timeNow = timeNow;
            _dateTimeProvider = dateTimeProvider;
        }

        /// <summary>
        /// Checks days, then hours, then minutes, and uses the first unit whose value is at least
        /// 1. It formats the count into that unit's Plural text, or uses the Singular text for
        /// exactly 1, and returns lessThan1Minute below that. For example, Days 3 gives
        /// string.Format(dayPair.Plural, 3).
        /// </summary>
        public string ForTimeSince(UtcTime utcTimeFrom, UtcTime utcTimeUntil, string lessThan1Minute, NaturalPluralityPair minutePair, NaturalPluralityPair hourPair, NaturalPluralityPair dayPair)
        {
            var timePeriod = new TimePeriod(utcTimeFrom, utcTimeUntil);

            string naturalLanguageTimeMessage;
            if (timePeriod.Days > 1)
                naturalLanguageTimeMessage = string.Format(dayPair.Plural, timePeriod.Days);
            else if (timePeriod.Days == 1)
                naturalLanguageTimeMessage = string.Format(dayPair.Singular);
            else if (timePeriod.Hours > 1)
                naturalLanguageTimeMessage = string.Format(hourPair.Plural, timePeriod.Hours);
            else if (timePeriod.Hours == 1)
                naturalLanguageTimeMessage = hourPair.Singular;
            else if (timePeriod.Minutes > 1)
                naturalLanguageTimeMessage = string.Format(minutePair.Plural, timePeriod.Minutes);
            else if (timePeriod.Minutes == 1)
                naturalLanguageTimeMessage = string.Format(minutePair.Singular);
            else
                naturalLanguageTimeMessage = lessThan1Minute;

            return naturalLanguageTimeMessage;
        }

        /// <summary>
        /// Builds one segment per unit, from days to seconds, each ending in a space. The leading
        /// segment is the smallest unit whose floored total fits its cutoff, rewritten to show that
        /// total, and SegmentLimit segments are joined from there rightward. For example, 90
        /// seconds: TotalSeconds 90 exceeds 59, floored TotalMinutes 1 fits, so the result leads
        /// with 1 and the singular minute text; with a limit of 1, that is the whole result.
        /// </summary>
        private string TimeDeltaAsString(TimePeriod timePeriod, TimeDeltaNaturalLanguageConfiguration configuration)
        {
            string[] timeStrings =
            {
                $"{timePeriod.Days} {(timePeriod.Days == 1 ? configuration.DayPair.Singular : configuration.DayPair.Plural)} ",
                $"{timePeriod.Hours} {(timePeriod.Hours == 1 ? configuration.HourPair.Singular : configuration.HourPair.Plural)} ",
                $"{timePeriod.Minutes} {(timePeriod.Minutes == 1 ? configuration.MinutePair.Singular : configuration.MinutePair.Plural)} ",
                $"{timePeriod.Seconds} {(timePeriod.Seconds == 1 ? configuration.SecondPair.Singular : configuration.SecondPair.Plural)} "
            };

            int offsetTimeString;
            if (Math.Floor(timePeriod.TotalSeconds) <= configuration.SecondCutoff)
            {
                offsetTimeString = 3;
                timeStrings[offsetTimeString] = $"{Math.Floor(timePeriod.TotalSeconds)} {(Math.Floor(timePeriod.TotalSeconds) == 1 ? configuration.SecondPair.Singular : configuration.SecondPair.Plural)} ";
            }
            else if (Math.Floor(timePeriod.TotalMinutes) <= configuration.MinuteCutoff)
            {
                offsetTimeString = 2;
                timeStrings[offsetTimeString] = $"{Math.Floor(timePeriod.TotalMinutes)} {(Math.Floor(timePeriod.TotalMinutes) == 1 ? configuration.MinutePair.Singular : configuration.MinutePair.Plural)} ";
            }
            else if (Math.Floor(timePeriod.TotalHours) <= configuration.HourCutoff)
            {
                offsetTimeString = 1;
                timeStrings[offsetTimeString] = $"{Math.Floor(timePeriod.TotalHours)} {(Math.Floor(timePeriod.TotalHours) == 1 ? configuration.HourPair.Singular : configuration.HourPair.Plural)} ";
            }
            else
            {
                offsetTimeString = 0;
                timeStrings[offsetTimeString] = $"{Math.Floor(timePeriod.TotalDays)} {(Math.Floor(timePeriod.TotalDays) == 1 ? configuration.DayPair.Singular : configuration.DayPair.Plural)} ";
            }

            var buffer = "";

            int toIndex;
            // With no limit, or a limit that reaches past seconds, every segment from the leading
            // one down to seconds is kept.
            if (configuration.SegmentLimit.HasValue && (offsetTimeString + configuration.SegmentLimit.Value) < timeStrings.Length)
                toIndex = offsetTimeString + configuration.SegmentLimit.Value;
            else
                toIndex = timeStrings.Length;

            for (var i = offsetTimeString; i < toIndex; i++)
            {
                buffer += timeStrings[i];
            }

            return buffer.TrimEnd();
        }

        /// <summary>
        /// Shows a single segment. When a threshold is given and the period is shorter than it, the
        /// just-now resource text is returned as it is, without uppercasing.
        /// </summary>
        public string GetApproximateTime(TimePeriod timePeriod, bool useContractedLanguage, Maybe<TimePeriod> timePeriodBeforeCountStartsMaybe)
        {
            var configuration = useContractedLanguage ? TimeDeltaNaturalLanguageConfiguration.DefaultContracted(1.ToMaybe()) : TimeDeltaNaturalLanguageConfiguration.Default(1.ToMaybe());

            if (timePeriodBeforeCountStartsMaybe.IsSomething() && timePeriod.TotalMilliseconds < timePeriodBeforeCountStartsMaybe.Value.TotalMilliseconds)
                return LocationResources.ActivityBannerJustNow;

            // Negative periods are clamped to zero, which renders as 0 with the plural second
            // text.
            if (timePeriod.TotalSeconds < 0)
                timePeriod = TimePeriod.FromSeconds(0);

            var time = TimeDeltaAsString(timePeriod, configuration);

            return time.ToUpper();
        }

        public string GetPreciseTime(TimePeriod timePeriod, bool useContractedLanguage)
        {
            // One segment once the period reaches a day, otherwise two, for example hours and
            // minutes.
            var segmentLimit = timePeriod.TotalDays >= 1 ? 1 : 2;

            var configuration = useContractedLanguage ? TimeDeltaNaturalLanguageConfiguration.DefaultContracted(segmentLimit.ToMaybe())
                : TimeDeltaNaturalLanguageConfiguration.Default(segmentLimit.ToMaybe());

            if (timePeriod.TotalSeconds < 0)
                timePeriod = TimePeriod.FromSeconds(0);

            var time = TimeDeltaAsString(timePeriod, configuration);

            return time.ToUpper();
        }

        public NaturalLanguageDistance GetDistanceTerms(Distance distance)
        {
            var metres = distance.In(DistanceUnit.Metre);
            // Rounds to the nearest 5 m, with halves going away from zero. 497.5 m gives 99.5,
            // which rounds to 100, so 500 m stays in metres; 502.5 m gives 505 and moves to the
            // user's unit.
            var closestMetreAmount = 5 * (int)Math.Round(metres / 5, MidpointRounding.AwayFromZero);

            if (closestMetreAmount <= 500)
                return new NaturalLanguageDistance(CommonResources.MetrePlural, closestMetreAmount.ToString());

            var unit = _distanceUnitService.GetDistanceUnit();
            // Any unit other than kilometres is labelled as miles. At 10 units or more the value
            // is truncated, so 12.7 km shows 12.
            if (distance.In(unit) >= 10)
                return new NaturalLanguageDistance(unit == DistanceUnit.Kilometre ? CommonResources.KilometrePlural : CommonResources.MilePlural,
                    ((int)distance.In(unit)).ToString());

            // Below 10 units one decimal is shown, formatted by the current culture; for example,
            // 3.46 shows 3.5.
            var shortDistance = distance.In(unit).ToString("n1");
            return new NaturalLanguageDistance(unit == DistanceUnit.Kilometre ? CommonResources.KilometrePlural : CommonResources.MilePlural, shortDistance);
        }

        public string ToNaturalDate(Date date, TimeZoneInfo timeZoneInfo, DateTimeViewFormat dateTimeViewFormat)
        {
            // Today is taken in the given time zone, so the comparison follows that zone's
            // calendar day.
            var todayLocal = _timeNow.DateNow(timeZoneInfo);

            // Only today and yesterday qualify. With today the 10th, the 9th and the 10th get the
            // informal form, while the 8th and any future date use the requested format.
            return (date > todayLocal.AddDays(-2) && date <= todayLocal)
                ? _dateTimeProvider.Get(date, DateTimeViewFormat.FullNameOfDayOrInformal)
                : _dateTimeProvider.Get(date, dateTimeViewFormat);
        }
    }
}
