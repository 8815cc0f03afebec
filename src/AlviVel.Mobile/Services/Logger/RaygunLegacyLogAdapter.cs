/*
 * Forwards legacy log entries to a native Raygun log provider as an exception plus custom data
 * tagged with user and auth ids. Send filters entries by level, wraps plain messages in an
 * exception and builds the extra fields through PrepareCustomData.
 */
using System;
using System.Collections.Generic;
using AlviVel.Common.Legacy.Logging;
using AlviVel.Mobile.Services.State;
using AlviVel.Common.Time;

namespace AlviVel.Mobile.Services.Logger
{
    public class RaygunLegacyLogAdapter : LogToRaygunBase
    {
        private readonly INativeLogProvider _logProvider;
        private readonly IApplicationState _state;

        /// <summary>
        /// timeNow is checked before the base constructor runs, and provider is also required;
        /// state may be null, which is reported as empty Guids.
        /// </summary>
        public RaygunLegacyLogAdapter(INativeLogProvider provider, IApplicationState state, ITimeNow timeNow) : base(timeNow ?? throw new ArgumentNullException(nameof(timeNow)), LogLevel.Info)
        {
            _logProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            _state = state;
        }

        public override IDictionary<string, string>
            PrepareCustomData(LogEntry logEntry)
        {
            // A null result from the base is replaced so the id fields can still be added. When
            // state is null the whole expression is null, so Guid.Empty is written.
            var customData = base.PrepareCustomData(logEntry) ?? new Dictionary<string, string>();

            customData.Add("userId", _state?.UserId.ToString() ?? Guid.Empty.ToString());
            customData.Add("authId", _state?.AuthId.ToString() ?? Guid.Empty.ToString());

            return customData;
        }

        public override void Send(LogEntry logEntry)
        {
            // A null entry is still reported, at Trace with empty data, and skips the level check.
            if (logEntry == null)
            {
                _logProvider.Send("Trace",
                    new LogToRaygunBase.RaygunLogProviderWrappedException("LogEntry was null"),
                    new Dictionary<string, string>());

                return;
            }

            if (!ShouldLog(logEntry.Level))
            {
                return;
            }

            var exception = logEntry.Data.ExceptionOrNull ?? new LogToRaygunBase.RaygunLogProviderWrappedException(logEntry.Data.MessageOrEmpty);
            _logProvider.Send(logEntry.Level.ToString(), exception, PrepareCustomData(logEntry));
        }
    }
}
