/*
 * Builds an entry's text without level or sender: the message, a newline, the exception text if
 * there is one, then the serialised data joined directly, with no separator after the exception.
 */
using System;
using static System.Environment;

namespace AlviVel.Common.Logging
{
    public static class LogEntryExtensions
    {
        public static string GetFullMessage(this LogEntry entry)
        {
            if (entry == null) throw new ArgumentNullException(nameof(entry));
            
            var exceptionMessage =
                NewLine + (entry.Data.Exception.HasValue ? entry.Data.Exception.Value.ToString() : string.Empty);

            return entry.Data.MessageOrEmpty + exceptionMessage + entry.Data.SeralisedDataOrEmpty;
        }
    }
}
