/*
 * Defines a shared base for log adapters and a console adapter built on it. The base keeps a time
 * source and a minimum level; each concrete Send first asks ShouldLog and drops entries below that
 * level, then formats the entry with the current UTC time. PrepareCustomData and AddToCustomData
 * build a string dictionary of fields that describe an entry.
 */
using System;
using AlviVel.Common.Shared.IO;
using AlviVel.Common.Time;

namespace AlviVel.Common.Logging
{
    public abstract class LogToAdapterBase : ILogAdapter
    {
        protected readonly ITimeNow _timeNow;
        /// <summary>
        /// Entries whose level compares below this are dropped by ShouldLog.
        /// </summary>
        private readonly LogLevel _minimumLogLevel;

        protected LogToAdapterBase(ITimeNow timeNow, LogLevel minimumLogLevel)
        {
            _timeNow = timeNow;
            _minimumLogLevel = minimumLogLevel;
        }

        /// <summary>
        /// Virtual so that subclasses can add fields; createdAtUtc holds the time of this call, not
        /// the time the entry was made.
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<string, string> PrepareCustomData(LogEntry logEntry)
        {
            if (logEntry == null)
            {
                throw new ArgumentNullException("logEntry", "[NullGuard] logEntry is null.");
            }

            System.Collections.Generic.Dictionary<string, string> customData = new System.Collections.Generic.Dictionary<System.String, System.String> {
                { "sender", logEntry.SenderName }, 
                { "message", logEntry.Data.MessageOrEmpty }, 
                { "data", logEntry.Data.SeralisedDataOrEmpty }, 
                { "createdAtUtc", _timeNow.UtcNow.ToString() }
            };

            if (customData == null)
            {
                throw new System.InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.Dictionary`2<System.String,System.String> AlviVel.Common.Logging.LogToAdapterBase::PrepareCustomData(AlviVel.Common.Logging.LogEntry)' is null.");
            }

            return customData;
        }

        /// <summary>
        /// Adds the field only when data has a value; Dictionary.Add throws on a key that is
        /// already present, so reusing one of the four base keys fails.
        /// </summary>
        protected void AddToCustomData<T>(System.Collections.Generic.Dictionary<string, string> customData, string name, AlviVel.Maybe.Maybe<T> data)
        {
            if (data.HasValue)
            {
                customData.Add(name, data.Value.ToString());
            }
        }

        public bool ShouldLog(LogLevel level)
        {
            return level >= _minimumLogLevel;
        }

        public abstract void Send(LogEntry logEntry);
    }

    public sealed class LogToConsoleAdapter : LogToAdapterBase
    {
        private readonly IOutput _outputWriter;

        /// <summary>
        /// The minimum level passed to the base is fixed at Debug; the null checks run after the
        /// base constructor has already stored timeNow.
        /// </summary>
        public LogToConsoleAdapter(IOutput output, ITimeNow timeNow)
            : base(timeNow, LogLevel.Debug)
        {
            if (output == null)
            {
                throw new ArgumentNullException("output", "[NullGuard] output is null.");
            }
            if (timeNow == null)
            {
                throw new ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }
            _outputWriter = output;
        }

        /// <summary>
        /// Writes to the console.
        /// </summary>
        public LogToConsoleAdapter(ITimeNow timeNow)
            : this(new ConsoleWriter(), timeNow)
        {
        }

        /// <summary>
        /// Writes one line made of the time, " : " and the entry's ToString. If the entry carries
        /// an exception, its message goes on a second line, and a null message is written as empty.
        /// </summary>
        public override void Send(LogEntry logEntry)
        {
            if (logEntry == null)
            {
                throw new ArgumentNullException("logEntry", "[NullGuard] logEntry is null.");
            }
            if (!ShouldLog(logEntry.Level))
            {
                return;
            }

            var now = _timeNow.UtcNow;
            _outputWriter.Send(string.Format("{0} : {1}", now, logEntry));

            if (logEntry.Data.Exception.HasValue)
            {
                _outputWriter.Send(logEntry.Data.Exception.Value.Message ?? "");
            }
        }
    }
}
