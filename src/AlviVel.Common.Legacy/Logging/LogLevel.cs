/*
 * Log severities, declared in ascending order from Debug to Fatal.
 */
namespace AlviVel.Common.Legacy.Logging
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
