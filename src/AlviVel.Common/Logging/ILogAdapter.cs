/*
 * A log sink that receives entries and reports whether it accepts a given level.
 */
namespace AlviVel.Common.Logging
{
    public interface ILogAdapter
    {
        void Send(LogEntry logEntry);
        bool ShouldLog(LogLevel level);
    }
}
