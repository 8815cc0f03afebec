/*
 * Produces an ITimeNow that reports a chosen UTC instant in a chosen time zone. The constructor
 * seeds the instant from the platform clock. Without WithPreDefinedTimeNow, Build therefore yields
 * the moment the builder was created, not the moment Build runs.
 */
using System;
using AlviVel.Common.DataGeneration.Testing;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Builders.Time
{
    public class CustomTimeNowBuilder
    {
        private UtcTime _utcNow;
        /// <summary>
        /// This stays null unless WithTimeZone is called and is passed to CustomTimeNow as is.
        /// </summary>
        private TimeZoneInfo _timeZoneInfo;
        
        public CustomTimeNowBuilder()
        {
            _utcNow = (new PlatformTime()).UtcNow;
        }

        public CustomTimeNowBuilder WithPreDefinedTimeNow(UtcTime utcNow)
        {
            _utcNow = utcNow;
            return this;
        }

        public CustomTimeNowBuilder WithTimeZone(TimeZoneInfo timeZoneInfo)
        {
            _timeZoneInfo = timeZoneInfo;
            return this;
        }

        public ITimeNow Build()
        {
            return new CustomTimeNow(_utcNow, _timeZoneInfo);
        }
    }
}
