/*
 * Groups fixed timing values by feature as static readonly fields. Cache lifespans use TimePeriod,
 * the type the timed cache factory accepts, while timeouts and loading delays use TimeSpan.
 */
using AlviVel.Common.Time;

namespace AlviVel.Sdk.Configuration;

public class TimingConfiguration
{
    public static class Membership
    {
        public static readonly TimeSpan
            ServerRetrievalTimeout = TimeSpan.FromSeconds(30);
    }

    public static class Loading
    {
        public static readonly TimeSpan MinimumLoadStateVisibility = TimeSpan.FromMilliseconds(500);
        public static readonly TimeSpan MinimumLoadTrigger = TimeSpan.FromMilliseconds(200);
        public static readonly TimeSpan Maximum = TimeSpan.FromSeconds(20);
    }

    public static class Activity
    {
        public static readonly TimeSpan ActivityBlockGraphTimeout = TimeSpan.FromSeconds(30);
        public static readonly TimePeriod ActivityCacheLifespan = TimePeriod.FromMinutes(3);
    }

    public static class Monitors
    {
        public static readonly TimePeriod MonitorCacheLifespan = TimePeriod.FromMinutes(3);
    }
}
