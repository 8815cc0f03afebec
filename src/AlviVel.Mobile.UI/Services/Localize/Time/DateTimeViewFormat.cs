/*
 * Date display formats passed to IDateTimeFormatStrategy.GetFormattedDate,
 * ILocalisedDateTimeProvider.Get and INaturalLanguageService.ToNaturalDate; the default value is
 * AbbrivatedNameOfDay.
 */
namespace AlviVel.Mobile.UI.Services.Localize.Time
{
    public enum DateTimeViewFormat
    {
        AbbrivatedNameOfDay,
        FullNameOfDay,
        FullNameOfDayOrInformal,
        LongDate,
        DayAndMonth,
        MonthAndYear,
        DateAndDay,
        FullNameOfMonth,
        FirstLetterOfDay,
        NiceDate,
        NiceDateOrInformal,
        ShortDate,
        FullNameOfMonthOrInformal,
        DayMonthNameYear
    }
}
