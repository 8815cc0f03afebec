/*
 * Creates a new mapper on each read; the legacy mapper is given the real platform clock rather
 * than a fixed time.
 */
using AlviVel.Common.Mapping;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class MapperFactory
    {
        public static CommonMapper Common =>
            new CommonMapper();

        public static LegacyMapper LegacyWithPlatformTime =>
            new LegacyMapper(new PlatformTime());
    }
}
