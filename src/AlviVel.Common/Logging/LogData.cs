/*
 * Holds one log record's message, an optional exception and extra objects, and serialises the
 * objects only when SeralisedDataOrEmpty is read. The public Create overloads check their
 * arguments for null and call private constructors. The constructors without a serialiser argument
 * supply a Newtonsoft-based one, and every chain ends in the constructor that wraps that
 * serialiser in a LogSerialiser.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Maybe;

namespace AlviVel.Common.Logging
{
    public class LogData
    {
        private readonly IEnumerable<object> _serialisableObjects;
        private readonly string _message;
        private readonly Exception _exception;
        private readonly LogSerialiser _logSerialiser;

        /// <summary>
        /// Convenience constructor that plugs in the default Newtonsoft serialiser.
        /// </summary>
        private LogData(
            string message, 
            params object[] serializable)
            : this(message, new CustomNewtonsoftSerialisation(new NewtonsoftJsonSerialiserShim()), serializable)
        {
        }

        private LogData(
            Exception exception, 
            string message, 
            params object[] serializable)
            : this(exception, message, new CustomNewtonsoftSerialisation(new NewtonsoftJsonSerialiserShim()), serializable)
        {
        }

        /// <summary>
        /// Every other constructor chains here, so a null serialiser always fails during
        /// construction.
        /// </summary>
        private LogData(
            string message, 
            ISerialise serialiser,
            params object[] serializable)
        {
            _serialisableObjects = serializable;
            _message = message;
            _logSerialiser = new LogSerialiser(
                serialiser ?? throw new ArgumentNullException(nameof(serialiser)));
        }

        private LogData(
            Exception exception,
            string message,
            ISerialise serialiser,
            params object[] serializable)
            : this(
                message,
                serialiser,
                serializable)
        {
            // This is set only after the chained constructor has stored the message, serialiser
            // and objects.
            _exception = exception;
        }

        /// <summary>
        /// Serialises again on every read; nothing is cached. Null objects are skipped, and an
        /// object whose serialisation throws falls back to its ToString.
        /// </summary>
        public string SeralisedDataOrEmpty => _logSerialiser.SerialiseObjects(_serialisableObjects) ?? string.Empty;

        public string MessageOrEmpty => _message ?? string.Empty;

        /// <summary>
        /// LogEntry.ToString and GetFullMessage check HasValue on this to decide whether to print
        /// the exception.
        /// </summary>
        public Maybe.Maybe<Exception> Exception => _exception.ToMaybe();

        public static LogData Create(
            string message, 
            params object[] serialisables)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (serialisables == null) throw new ArgumentNullException(nameof(serialisables));

            // A string message selects the message-only constructor, so there is no exception.
            return new LogData(
                message, 
                serialisables);
        }

        public static LogData Create(
            Exception exception)
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));

            // The exception's own Message becomes the log message, and the serialised data is
            // empty because no objects are passed.
            return new LogData(
                exception, 
                exception.Message);
        }

        public static LogData Create(
            Exception exception,
            params object[] serialisables)
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            if (serialisables == null) throw new ArgumentNullException(nameof(serialisables));

            return new LogData(
                exception, 
                exception?.Message, 
                serialisables);
        }

        public static LogData Create(
            Exception exception,
            string message,
            params object[] serialisables)
        {
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (serialisables == null) throw new ArgumentNullException(nameof(serialisables));

            // The given message replaces the exception's Message, and the exception itself is
            // still kept.
            return new LogData(
                exception, 
                message, 
                serialisables);
        }
    }
}
