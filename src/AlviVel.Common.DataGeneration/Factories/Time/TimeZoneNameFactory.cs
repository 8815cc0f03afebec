/*
 * Exposes the repository's IANA Europe/London zone name under a shorter name for tests.
 */
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Timezone;

namespace AlviVel.Common.DataGeneration.Factories.Time
{
    public static class TimeZoneNameFactory
    {
        public static TimeZoneName London => TimeZoneRepository.IanaEuropeLondon;
    }
}
