using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.Storage.TableStorage.Extensions
{
    public static class ActivityQueryExtensions
    {
        /// <summary>
        ///     Changes the datetime to a string that is ordered correctly for the Azure queries
        /// </summary>
        /// <param name="utcTime">The datetime to convert</param>
        public static string UtcTimeToStringForTableStorage(this UtcTime utcTime)
        {
            if ((Object)utcTime == null)
            {
                throw new ArgumentNullException(nameof(utcTime), "[NullGuard] utcTime is null.");
            }
            // The "s" sortable format (yyyy-MM-ddTHH:mm:ss) makes string order match time order.
            // For example, 2024-03-04T09:05:00 sorts before 2024-03-04T10:00:00. Fractional
            // seconds are dropped, so two times within the same second produce the same key.
            return utcTime.ToString("s") ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Storage.TableStorage.Extensions.ActivityQueryExtensions::UtcTimeToStringForTableStorage(AlviVel.Common.Time.UtcTime)' is null.");
        }

        /// <summary>
        ///     Changes the date to a string that is ordered correctly for the Azure queries
        /// </summary>
        /// <param name="date">The date to convert</param>
        public static string DateToStringForTableStorage(this Date date)
        {
            if ((Object)date == null)
            {
                throw new ArgumentNullException(nameof(date), "[NullGuard] date is null.");
            }
            // Uses the same sortable "s" format as the time key, so that week partitions sort by
            // date.
            return date.ToString("s") ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Storage.TableStorage.Extensions.ActivityQueryExtensions::DateToStringForTableStorage(AlviVel.Common.Time.Date)' is null.");
        }

        /// <summary>
        ///     Changes the GUID to a string that is ordered correctly for the Azure queries
        /// </summary>
        /// <param name="id">The GUID to convert</param>
        public static string GuidToStringForTableStorage(this Guid id)
        {
            // The "D" format gives a lower-case, hyphenated 36-character GUID. It is used as a
            // fixed key text, so changing the format would orphan existing rows.
            return id.ToString("D") ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.Storage.TableStorage.Extensions.ActivityQueryExtensions::GuidToStringForTableStorage(System.Guid)' is null.");
        }
    }
}
