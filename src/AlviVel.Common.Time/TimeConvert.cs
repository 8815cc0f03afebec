/*
 * Converts between this library's time types (UtcTime, Date, TimePeriod) and the framework's
 * DateTime, DateTimeOffset and TimeSpan. The OrSqlMin and OrTableStorageMin methods raise any
 * value below a platform minimum up to that minimum, then reuse the plain ToDateTime extensions.
 * Every reference argument is checked for null before any conversion.
 */
using System;
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Common.Time
{
    public static class TimeConvert
    {
        public static DateTime ToDateTimeOrTableStorageMin(UtcTime utcTime)
        {
            if (utcTime == null)
            {
                throw new ArgumentNullException("utcTime");
            }

            // This clamps rather than throws: a time earlier than the table storage minimum comes
            // back as that minimum, and anything at or above it passes through unchanged.
            return utcTime >= PlatformTimes.TableStorageUtcTimeMin
                ? ToDateTime(utcTime)
                : ToDateTime(PlatformTimes.TableStorageUtcTimeMin);
        }

        public static DateTime ToDateTimeOrSqlMin(UtcTime utcTime)
        {
            if (utcTime == null)
            {
                throw new ArgumentNullException("utcTime");
            }

            return utcTime >= PlatformTimes.SqlUtcTimeMin ? ToDateTime(utcTime) : ToDateTime(PlatformTimes.SqlUtcTimeMin);
        }

        public static DateTime ToDateTime(this UtcTime utcTime)
        {
            if (utcTime == null)
            {
                throw new ArgumentNullException("utcTime");
            }

            return utcTime.UtcDateTime;
        }

        public static DateTimeOffset ToDateTimeOffset(this UtcTime utcTime)
        {
            if (utcTime == null)
            {
                throw new ArgumentNullException("utcTime");
            }

            // The result is built from calendar fields with a zero offset, so it carries nothing
            // finer than a millisecond.
            return new DateTimeOffset(utcTime.Year, utcTime.Month, utcTime.Day, utcTime.Hour, utcTime.Minute, utcTime.Second, utcTime.Millisecond, new TimeSpan());
        }

        public static DateTime ToDateTime(this Date date)
        {
            if (date == null)
            {
                throw new ArgumentNullException("date");
            }

            return date.DateDateTime;
        }

        public static DateTime ToDateTimeOrSqlMin(Date date)
        {
            if (date == null)
            {
                throw new ArgumentNullException("date");
            }

            return date >= PlatformTimes.SqlUtcTimeMinDate ? ToDateTime(date) : ToDateTime(PlatformTimes.SqlUtcTimeMinDate);
        }

        public static DateTime ToDateTimeOrTableStorageMin(Date date)
        {
            if (date == null)
            {
                throw new ArgumentNullException("date");
            }

            return date >= PlatformTimes.TableStorageUtcTimeMinDate
                ? ToDateTime(date)
                : ToDateTime(PlatformTimes.TableStorageUtcTimeMinDate);
        }

        public static UtcTime ToUtcTime(this DateTime dateTime)
        {
            // SpecifyKind only relabels the value as UTC and does not shift the clock, so a local
            // 10:00 becomes 10:00 UTC.
            return new UtcTime(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc));
        }

        public static Date ToDate(this DateTime dateTime)
        {
            return Date.LossyConvertFromDateTime(dateTime);
        }

        public static TimeSpan ToTimespan(TimePeriod timePeriod)
        {
            // The span is rebuilt from the period's raw tick count, so no precision is lost.
            return new TimeSpan(timePeriod.Ticks);
        }
    }
}
