/*
 * Creates a TrackingUpdater that uses the platform clock and a logger that discards output.
 */
using AlviVel.Common.DataGeneration.Factories.Logging;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Logging;
using AlviVel.Common.UpdateTracking;

namespace AlviVel.Common.DataGeneration.Factories.Domain
{
    public static class TrackingUpdaterFactory
    {
        public static TrackingUpdater Real =>
            new TrackingUpdater(LoggerFactory.NoOp, TimeNowFactory.PlatformTime);
    }
}
