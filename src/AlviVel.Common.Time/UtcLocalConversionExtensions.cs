/*
 * Converts DateTime values between UTC and a given zone's wall-clock time, requiring UTC kind in
 * one direction and Unspecified in the other. The local-to-UTC direction resolves fall-back
 * ambiguity by guessing an offset from a day away, then re-reading the offset at the guessed
 * instant.
 */
using System;

namespace AlviVel.Common.Time
{
    internal static class UtcLocalConversionExtensions
    {
        internal static DateTime FromUtcToLocal(this DateTime utcDateTime, TimeZoneInfo destinationTimeZoneInfo)
        {
            if (utcDateTime.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException($"DateTime with a kind {utcDateTime.Kind} supplied, expected UTC.");
            }

            // Because the value has Utc kind, this returns the offset in effect at that instant.
            var offset = destinationTimeZoneInfo.GetUtcOffset(utcDateTime);

            return DateTime.SpecifyKind(utcDateTime + offset, DateTimeKind.Unspecified);
        }

        internal static DateTime FromLocalToUtc(this DateTime localDateTime, TimeZoneInfo sourceTimeZoneInfo, bool takeLaterTimeIfAmbiguous = false)
        {
            if (localDateTime.Kind != DateTimeKind.Unspecified)
            {
                throw new ArgumentException($"DateTime with a kind {localDateTime.Kind} supplied, expected Unspecified.");
            }

            // Rejects wall-clock times skipped by a spring-forward gap, which have no UTC instant.
            if (sourceTimeZoneInfo.IsInvalidTime(localDateTime))
            {
                throw new ArgumentException($"DateTime {localDateTime} is invalid for timezone {sourceTimeZoneInfo.Id}.");
            }

            var localDateTimeInUtc = DateTime.SpecifyKind(localDateTime, DateTimeKind.Utc);

            var offset = takeLaterTimeIfAmbiguous // important for fall back ambiguities
                ? sourceTimeZoneInfo.GetUtcOffset(localDateTimeInUtc.AddDays(1)) // but only one day to avoid time jumps
                : sourceTimeZoneInfo.GetUtcOffset(localDateTimeInUtc.AddDays(-1));

            // Example: 01:30 with offsets -4 before and -5 after; the earlier guess gives 05:30
            // UTC (offset -4), the later guess gives 06:30 UTC (offset -5).
            offset = sourceTimeZoneInfo.GetUtcOffset(localDateTimeInUtc - offset);

            return localDateTimeInUtc - offset;
        }
    }
}
