/*
 * Builds timestamps tagged with ApplicationComponent.App, either at a given time or at times read
 * from the real platform clock; each read makes a new clock and a new timestamp.
 */
using AlviVel.Common.Interfaces.Timestamp;
using AlviVel.Common.Shared;
using AlviVel.Common.Time;
using AlviVel.Common.Timestamp;

namespace AlviVel.Common.DataGeneration.Factories.Timestamp
{
    public class TraceableTimestampFactory
    {
        /// <summary>
        /// Protected so instances are only made by subclasses.
        /// </summary>
        protected TraceableTimestampFactory()
        {
        }

        public static ITraceableTimestamp ByAppAt(UtcTime time)
        {
            return new TraceableTimestamp(ApplicationComponent.App, time);
        }

        public static ITraceableTimestamp ByAppAtNow => ByAppAt(new PlatformTime().UtcNow);

        public static ITraceableTimestamp ByAppAnHourAgo => ByAppAt(new PlatformTime().UtcNow.AddHours(-1));
    }
}
