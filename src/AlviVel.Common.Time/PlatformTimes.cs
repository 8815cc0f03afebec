/*
 * Holds lower-bound dates and midnight UTC instants named for DateTime, SQL and table storage. The
 * Date fields are declared first because static initializers run in textual order, and the UtcTime
 * fields are built from them.
 */
namespace AlviVel.Common.Time
{
    public static class PlatformTimes
    {
        public static readonly Date CSharpUtcTimeMinDate = new Date(1, 1, 1);
        public static readonly Date SqlUtcTimeMinDate = new Date(1753, 1, 1);
        public static readonly Date TableStorageUtcTimeMinDate = new Date(1601, 1, 1);

        public static readonly UtcTime SqlUtcTimeMin = new UtcTime(SqlUtcTimeMinDate, new TimeOfDay(0, 0, 0));
        public static readonly UtcTime TableStorageUtcTimeMin = new UtcTime(TableStorageUtcTimeMinDate, new TimeOfDay(0, 0, 0));
        public static readonly UtcTime CSharpUtcTimeMin = new UtcTime(CSharpUtcTimeMinDate, new TimeOfDay(0, 0, 0));
    }
}
