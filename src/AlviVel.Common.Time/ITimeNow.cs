using System;

namespace AlviVel.Common.Time
{
    /// <summary>
    /// Source of the current time, so that code can be run against a fixed or moving clock.
    /// </summary>
    public interface ITimeNow
    {
        UtcTime UtcNow { get; }

        LocalTime LocalNow(TimeZoneInfo timeZoneInfo);

        Date DateNow(TimeZoneInfo timeZoneInfo);
    }
}
