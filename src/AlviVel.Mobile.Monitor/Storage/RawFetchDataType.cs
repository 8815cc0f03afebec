/*
 * Kinds of raw fetch data, with fixed values from 0 to 2.
 */
namespace AlviVel.Mobile.Monitor.Storage
{
    internal enum RawFetchDataType
    {
        Activity = 0,
        Steps = 1,
        TotalStepsAndCurrentHour = 2
    }
}
