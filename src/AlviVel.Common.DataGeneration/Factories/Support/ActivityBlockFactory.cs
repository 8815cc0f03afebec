/*
 * Produces an activity block with effort and every minute count set to zero, stamped with
 * UtcTimeFactory.Now, for tests that need an empty block.
 */
using AlviVel.Common.DataGeneration.Builders.Support;

namespace AlviVel.Common.DataGeneration.Factories.Support
{
    public static class ActivityBlockFactory
    {
        /// <summary>
        /// Built anew on each read, so each block takes its data time from a separate
        /// UtcTimeFactory.Now call.
        /// </summary>
        public static Common.Support.ActivityBlock Zero => new ActivityBlockBuilder()
                                                          .WithEffort(0)
                                                          .WithPlayingInMinutes(0)
                                                          .WithRestingInMinutes(0)
                                                          .WithRunningInMinutes(0)
                                                          .WithWalkingInMinutes(0)
                                                          .WithDataTime(Time.UtcTimeFactory.Now)
                                                          .Build();
    }
}
