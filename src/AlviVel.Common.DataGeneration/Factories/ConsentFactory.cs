/*
 * Makes consents marked as given for tests: the builder defaults to a consent given now, and
 * GivenAnHourAgo calls WithAt again to date it an hour earlier.
 */
using AlviVel.Common.DataGeneration.Builders.Support;
using AlviVel.Common.DataGeneration.Factories.Time;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class ConsentFactory
    {
        public static Consent GivenAnHourAgo => GetBuilder().WithAt(UtcTimeFactory.AnHourAgo).Build();

        public static ConsentBuilder GetBuilder()
        {
            return new ConsentBuilder()
                .WithGiven(true)
                .WithAt(UtcTimeFactory.Now);
        }
    }
}
