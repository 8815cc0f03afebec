/*
 * An immutable log record holding a level, a sender name, an optional sender type and a LogData,
 * with factory methods for each level. Factories that take an object sender use the sender's
 * runtime type name as the name and record that type. Factories that take a string sender store
 * the string verbatim and leave the type unset. ToString renders the record as text for output.
 */
using System;
using static System.Environment;

namespace AlviVel.Common.Logging
{
    public class LogEntry
    {
        private readonly LogLevel _level;
        private readonly string _senderName;
        /// <summary>
        /// This stays null for entries built from a string sender name.
        /// </summary>
        private readonly Type _senderType;
        private readonly LogData _logData;

        /// <summary>
        /// A non-null sender is needed because its type is read first; a sender of class
        /// OrderService gets the name "OrderService".
        /// </summary>
        internal LogEntry(
            LogLevel level, 
            object sender, 
            LogData logData)
        {
            _senderType = sender.GetType();
            _logData = logData ?? throw new ArgumentNullException(nameof(logData));
            _senderName = sender?.GetType().Name ?? "LogEntry";
            _level = level;
        }

        /// <summary>
        /// This leaves _senderType unset, so SenderType throws InvalidOperationException for
        /// entries made this way.
        /// </summary>
        internal LogEntry(
            LogLevel level,
            string senderName,
            LogData logData)
        {
            _logData = logData ?? throw new ArgumentNullException(nameof(logData));
            // The public callers reject null, so the "LogEntry" fallback only matters for internal
            // callers.
            _senderName = senderName ?? "LogEntry";
            _level = level;
        }

        /// <summary>
        /// Public factory for a caller that only has a name, not an object; the string-sender level
        /// factories below also go through it.
        /// </summary>
        public static LogEntry Create(
            LogLevel level,
            string senderName, 
            LogData logData)
        {
            if (senderName == null) throw new ArgumentNullException(nameof(senderName));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return new LogEntry(
                level, 
                senderName, 
                logData);
        }
        
        public LogLevel Level => _level;

        /// <summary>
        /// The constructors reject null data, so this throw cannot happen for entries built by this
        /// class.
        /// </summary>
        public LogData Data => _logData ?? throw new InvalidOperationException("Data is null.");

        public string SenderName => _senderName ?? throw new InvalidOperationException("SenderName is null.");
        
        /// <summary>
        /// Callers must not read this on entries created from a string sender name.
        /// </summary>
        public Type SenderType => _senderType ?? throw new InvalidOperationException("SenderType is null.");

        public static LogEntry Debug(
            object sender, 
            string message)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (message == null) throw new ArgumentNullException(nameof(message));

            // Because sender is typed object here, this calls the private Create, so the name
            // comes from sender.GetType().Name.
            return Create(
                LogLevel.Debug, 
                sender,
                LogData.Create(
                    message));
        }

        public static LogEntry Debug(
            object sender, 
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Debug, 
                sender,
                logData);
        }

        public static LogEntry Info(
            object sender, 
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Info, 
                sender, 
                logData);
        }

        public static LogEntry Info(
            object sender,
            string message)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (message == null) throw new ArgumentNullException(nameof(message));

            return Create(
                LogLevel.Info,
                sender, 
                LogData.Create(
                    message));
        }

        public static LogEntry Warn(
            object sender,
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Warn,
                sender,
                logData);
        }

        public static LogEntry Error(
            object sender,
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Error,
                sender,
                logData);
        }

        public static LogEntry Fatal(
            object sender, 
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Fatal, 
                sender,
                logData);
        }

        /// <summary>
        /// When the argument is statically a string, the compiler picks these overloads over the
        /// object ones. The text is then used as the sender name rather than becoming "String".
        /// </summary>
        public static LogEntry Debug(
            string sender,
            string message)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (message == null) throw new ArgumentNullException(nameof(message));

            // Because sender is a string, this resolves to the public Create(LogLevel, string,
            // LogData).
            return Create(
                LogLevel.Debug,
                sender,
                LogData.Create(
                    message));
        }

        public static LogEntry Debug(
            string sender,
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Debug,
                sender,
                logData);
        }

        public static LogEntry Info(
            string sender,
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Info,
                sender,
                logData);
        }

        public static LogEntry Info(
            string sender,
            string message)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (message == null) throw new ArgumentNullException(nameof(message));

            return Create(
                LogLevel.Info,
                sender,
                LogData.Create(
                    message));
        }

        public static LogEntry Warn(
            string sender,
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Warn,
                sender,
                logData);
        }

        public static LogEntry Error(
            string sender,
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Error,
                sender,
                logData);
        }

        public static LogEntry Fatal(
            string sender,
            LogData logData)
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            if (logData == null) throw new ArgumentNullException(nameof(logData));

            return Create(
                LogLevel.Fatal,
                sender,
                logData);
        }

        /// <summary>
        /// The level prints as its enum name, for example "Error [OrderService] Timed out", then a
        /// newline, the exception's ToString and another newline, then the serialised objects. A
        /// line break comes after the message even when there is no serialised data.
        /// </summary>
        public override string ToString()
        {
            if (!Data.Exception.HasValue)
                return $"{Level} [{SenderName}] {Data.MessageOrEmpty}{NewLine}{Data.SeralisedDataOrEmpty}";

            return
                $"{Level} [{SenderName}] {Data.MessageOrEmpty}{NewLine}{Data.Exception.Value}{NewLine}{Data.SeralisedDataOrEmpty}";
        }

        /// <summary>
        /// Counterpart of the public string-based Create, used only by the object-sender factories.
        /// </summary>
        private static LogEntry Create(
            LogLevel level, 
            object sender, 
            LogData logData) =>
            new LogEntry(
                level, 
                sender, 
                logData);
    }
}
