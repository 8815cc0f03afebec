/*
 * Gives two fixed times of day, each built from hour, minute and second.
 */
using AlviVel.Common.DataGeneration.Builders.Time;

namespace AlviVel.Common.DataGeneration.Factories.Time
{
    public static class TimeOfDayFactory
    {
        /// <summary>
        /// Midnight is 00:00:00, the first moment of a day.
        /// </summary>
        public static Common.Time.TimeOfDay Midnight => new TimeOfDayBuilder()
                                                       .WithHour(0)
                                                       .WithMinute(0)
                                                       .WithSecond(0)
                                                       .Build();

        /// <summary>
        /// Midday is 12:00:00; both properties build a new value on every read.
        /// </summary>
        public static Common.Time.TimeOfDay Midday => new TimeOfDayBuilder()
                                                     .WithHour(12)
                                                     .WithMinute(0)
                                                     .WithSecond(0)
                                                     .Build();
    }
}
