/*
 * Log destination that receives entries and reports which levels it accepts.
 */
namespace AlviVel.Common.Legacy.Logging
{
    public interface ILogAdapter
    {
        void Send(LogEntry logEntry);
        bool ShouldLog(LogLevel level);
    }
}
