/*
 * A fixed clock for tests: UtcNow always returns the time given at construction.
 */
using System;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Testing
{
    internal class CustomTimeNow : ITimeNow
    {
        private TimeZoneInfo _timeZoneInfo;
        private UtcTime      _utcNow;

        public CustomTimeNow(UtcTime utcNow, TimeZoneInfo timeZoneInfo = null)
        {
            _utcNow = utcNow;
            _timeZoneInfo = timeZoneInfo;
        }

        public UtcTime UtcNow
        {
            get { return _utcNow; }
        }

        /// <summary>
        /// A zone given at construction wins over the caller's zone; the argument is used only when
        /// none was stored.
        /// </summary>
        public LocalTime LocalNow(TimeZoneInfo timeZoneInfo)
        {
            return _utcNow.ToLocalTime(_timeZoneInfo ?? timeZoneInfo);
        }

        public Date DateNow(TimeZoneInfo timeZoneInfo)
        {
            return LocalNow(timeZoneInfo).Date;
        }
    }
}
