/*
 * Holds a monitor's error log. MonitorErrorLog is a plain record for one entry, and its enum
 * fields serialise as their names. MonitorErrorLogs is a domain object whose ErrorLogs series
 * holds those entries as occurrences. Add sends a new entry to a TrackingUpdater aimed at that
 * series and returns the Update it produces.
 */
using System;
using AutoMapper;
using NullGuard;
using AlviVel.Common.Collections;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Mapping;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Support;
using AlviVel.Common.UpdateTracking;
using AlviVel.Common.Interfaces.Mapping;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace AlviVel.Common.MonitorErrorLogs
{
    [TypeQualifierAlias("MonitorErrorLog")]
    public class MonitorErrorLog
    {
        /// <summary>
        /// StringEnumConverter writes the enum member's name, not its number, so renaming a member
        /// changes the JSON.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public MonitorLogEntryType Type { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public MonitorSourceFile SourceFile { get; set; }

        public int Stamp { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public MonitorErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Nullable, so an entry can carry no line number.
        /// </summary>
        public int? LineNumber { get; set; }
        public uint AdditionalInfo { get; set; }
    }

    [Serializable]
    [TypeQualifierAlias("MonitorErrorLogs")]
    public class MonitorErrorLogs : DomainObject
    {
        private MonitorErrorLogSeries _errorLogs;

        /// <summary>
        /// Both timestamps must be non-null; the null checks run inline in the base call, before
        /// the base constructor runs.
        /// </summary>
        public MonitorErrorLogs(Guid id, Interfaces.Timestamp.ITraceableTimestamp created, Interfaces.Timestamp.ITraceableTimestamp modified)
            : base(id, created ?? throw new ArgumentNullException(nameof(created)), modified ?? throw new ArgumentNullException(nameof(modified)))
        {
        }

        public virtual MonitorErrorLogSeries ErrorLogs
        {
            // Until the setter has run, this returns null; the ! only silences nullable analysis.
            get => _errorLogs!;
            // The setter refuses null, so once assigned, the series can be replaced but not
            // cleared.
            set => _errorLogs = value ?? throw new ArgumentNullException(nameof(value));
        }

        /// <summary>
        /// Both arguments are checked before delegating. The selector m =&gt; m.ErrorLogs tells the
        /// updater which member receives the entry.
        /// </summary>
        public Update<MonitorErrorLogs> Add(MonitorErrorLog errorLog, TrackingUpdater trackingUpdater)
        {
            if (errorLog == null) throw new ArgumentNullException(nameof(errorLog));
            if (trackingUpdater == null) throw new ArgumentNullException(nameof(trackingUpdater));

            return trackingUpdater.Update(this, m => m.ErrorLogs, errorLog)!;
        }
    }

    public class MonitorErrorLogSeries : TimeSeries<MonitorErrorLog, Occurrence<MonitorErrorLog>>
    {
        public MonitorErrorLogSeries() { }
        /// <summary>
        /// The null check in the body runs only after the base constructor has been given the
        /// sequence.
        /// </summary>
        public MonitorErrorLogSeries(System.Collections.Generic.IEnumerable<Occurrence<MonitorErrorLog>> errorLogs) : base(errorLogs) { if (errorLogs == null) throw new ArgumentNullException(nameof(errorLogs)); }
    }
}
