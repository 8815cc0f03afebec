using System;
using System.Diagnostics;

namespace AlviVel.Xamvvm.Core
{
    public static class LoggingExtensions
    {
        /// <summary>
        /// Writes an error line naming the sender's type, with the message and the exception, to
        /// the trace listeners.
        /// </summary>
        public static void LogError(this object sender, Exception ex = null, string message = null)
        {
            Trace.WriteLine($"[ERROR] {sender?.GetType().FullName}: {message} {ex}".TrimEnd(), "Xamvvm");
        }
    }
}
