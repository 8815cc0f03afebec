/*
 * Bundles a log message, an optional exception and extra objects, and serialises the objects only
 * when SeralisedDataOrEmpty is read. Instances come only from the static Create overloads, which
 * chain through private constructors that plug in DefaultLogSerialiser.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Legacy.Logging
{
    public class LogData
    {
        /// <summary>
        /// Holds the caller's params array as given and serialises it on every read of
        /// SeralisedDataOrEmpty, so later changes to those objects show up in the output.
        /// </summary>
        private readonly IEnumerable<object> _serialisedData;
        private readonly string _message;
        private readonly Exception _exception;
        private readonly ISerialise _serialiser;

        private LogData(string message, params object[] serializable) : this(message, new DefaultLogSerialiser(), serializable)
        {
        }

        private LogData(Exception exception, string message, params object[] serializable) : this(exception, message, new DefaultLogSerialiser(), serializable)
        {
        }

        private LogData(string message, ISerialise serialiser, params object[] serializable)
        {
            _serialisedData = serializable;
            _message = message;
            _serialiser = serialiser ?? throw new ArgumentNullException(nameof(serialiser));
        }

        private LogData(Exception exception, string message, ISerialise serialiser, params object[] serializable) : this(message, serialiser, serializable)
        {
            _exception = exception;
        }

        public string SeralisedDataOrEmpty => this._serialiser.SerialiseObjects(_serialisedData) ?? string.Empty;

        public string MessageOrEmpty => _message ?? string.Empty;

        public Exception ExceptionOrNull => _exception;

        public bool HasException => _exception != null;

        public static LogData Create(string message, params object[] serialisables) => new LogData(message, serialisables);

        /// <summary>
        /// Reads exception.Message directly, so the exception must not be null here, whereas the
        /// overload below uses ?. and accepts null.
        /// </summary>
        public static LogData Create(Exception exception) => new LogData(exception, exception.Message);

        public static LogData Create(Exception exception, params object[] serialisables) => new LogData(exception, exception?.Message, serialisables);

        /// <summary>
        /// A string passed after an exception binds to this overload's message, not to the
        /// serialised objects of the overload above.
        /// </summary>
        public static LogData Create(Exception exception, string message, params object[] serialisables) => new LogData(exception, message, serialisables);
    }
}
