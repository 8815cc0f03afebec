/*
 * Date display styles passed to the formatting services. Several of them come in a plain form and
 * an OrInformal form.
 */
namespace AlviVel.Mobile.Services.Localize.Time
{
    public enum DateTimeViewFormat
    {
        AbbrivatedNameOfDay,
        FullNameOfDay,
        FullNameOfDayOrInformal,
        LongDate,
        MonthAndYear,
        DateAndDay,
        FullNameOfMonth,
        FirstLetterOfDay,
        NiceDate,
        NiceDateOrInformal,
        ShortDate,
        FullNameOfMonthOrInformal
    }
}
