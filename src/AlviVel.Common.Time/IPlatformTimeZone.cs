using System;

namespace AlviVel.Common.Time
{
    /// <summary>
    /// The time zone the device or server is set to.
    /// </summary>
    public interface IPlatformTimeZone
    {
        TimeZoneInfo PlatformTimeZone { get; }
    }
}
