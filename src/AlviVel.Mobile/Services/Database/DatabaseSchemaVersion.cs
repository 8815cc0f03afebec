/*
 * Integer markers for the database schema version, running from 0 for no tables up to 3.
 */
namespace AlviVel.Mobile.Services.Database
{
    public static class DatabaseSchemaVersion
    {
        public const int NoTables = 0;
        public const int AddDefaultStrideLength = 2;
        public const int AddServerTimestampStepBlock = 3;
    }
}
