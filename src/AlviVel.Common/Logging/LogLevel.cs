/*
 * Five log levels, Debug through Fatal, with underlying values zero to four.
 */
namespace AlviVel.Common.Logging
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
