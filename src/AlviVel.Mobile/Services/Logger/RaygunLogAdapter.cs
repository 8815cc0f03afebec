/*
 * Sends log entries to a native Raygun provider in the same shape as the legacy adapter, but reads
 * the entry's exception as a Maybe. Entries go through the base class's ShouldLog, which was
 * configured with LogLevel.Info.
 */
using System;
using AlviVel.Common.Logging;
using System.Collections.Generic;
using AlviVel.Mobile.State;
using AlviVel.Common.Time;
using static AlviVel.Maybe.MaybeReturns;

namespace AlviVel.Mobile.Services.Logger
{
    public class RaygunLogAdapter : LogToRaygunBase
    {
        private readonly INativeLogProvider _logProvider;
        private readonly IApplicationState _state;

        public RaygunLogAdapter(INativeLogProvider provider, IApplicationState state, ITimeNow timeNow) : base(timeNow ?? throw new ArgumentNullException(nameof(timeNow)), LogLevel.Info)
        {
            _logProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            _state = state;
        }

        public override Dictionary<string, string> PrepareCustomData(LogEntry logEntry)
        {
            // Dictionary.Add throws if the base data already holds userId or authId.
            var customData = base.PrepareCustomData(logEntry) ?? new Dictionary<string, string>();

            customData.Add("userId", _state?.UserId.ToString() ?? Guid.Empty.ToString());
            customData.Add("authId", _state?.AuthId.ToString() ?? Guid.Empty.ToString());

            return customData;
        }

        public override void Send(LogEntry logEntry)
        {
            if (logEntry == null)
            {
                // A null entry still produces a Trace report with empty data.
                _logProvider.Send("Trace",
                    new RaygunLogProviderWrappedException("LogEntry was null"),
                    new Dictionary<string, string>());

                return;
            }

            if (!ShouldLog(logEntry.Level))
            {
                return;
            }

            // The fallback carries the entry's message, so the provider always receives an
            // exception. It is built on every call, because the argument is evaluated before
            // OrElse runs.
            var exception = logEntry.Data.Exception.OrElse<Exception>(new RaygunLogProviderWrappedException(logEntry.Data.MessageOrEmpty));

            _logProvider.Send(logEntry.Level.ToString(), exception, PrepareCustomData(logEntry));
        }
    }
}
