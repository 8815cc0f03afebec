namespace AlviVel.Common.LowBatteryWarnings
{
    using System;
    using System.Linq.Expressions;
    using AlviVel.Common.Collections;
    using AlviVel.Common.Domain;
    using AlviVel.Common.Serialisation;
    using AlviVel.Common.Support;
    using AlviVel.Common.UpdateTracking;

    /// <summary>
    ///     Low battery warning.
    /// </summary>
    [TypeQualifierAlias("LowBatteryWarning")]
    public class LowBatteryWarning
    {
        /// <summary>
        ///     Gets or sets the monitor identifier.
        /// </summary>
        /// <value>
        ///     A <see cref="Guid" />
        /// </value>
        public Guid MonitorId { get; set; }
    }

    /// <summary>
    ///     Low battery warning error.
    /// </summary>
    [Serializable]
    [TypeQualifierAlias("LowBatteryWarnings")]
    public class LowBatteryWarnings : DomainObject
    {
        /// <summary>
        ///     The battery warnings.
        /// </summary>
        private LowBatteryWarningSeries batteryWarnings;

        public LowBatteryWarnings(Guid id, Interfaces.Timestamp.ITraceableTimestamp created, Interfaces.Timestamp.ITraceableTimestamp modified)
            : base(id, created ?? throw new ArgumentNullException(nameof(created)), modified ?? throw new ArgumentNullException(nameof(modified)))
        {
        }

        /// <summary>
        ///     Gets or sets the battery warnings.
        /// </summary>
        /// <value>
        ///     The battery warnings.
        /// </value>
        public virtual LowBatteryWarningSeries BatteryWarnings
        {
            // Reading the series before it is assigned throws instead of returning null, so an
            // unset series shows up at its first use.
            get => this.batteryWarnings ?? throw new InvalidOperationException("The battery warnings have not been set.");
            set
            {
                // Null is refused so that, once assigned, the getter's non-null rule always holds.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                this.batteryWarnings = value;
            }
        }

        /// <summary>
        ///     Adds the specified error log.
        /// </summary>
        /// <param name="errorLog">The error log.</param>
        /// <param name="trackingUpdater">The tracking updater.</param>
        /// <returns>An update of this.</returns>
        public Update<LowBatteryWarnings> Add(LowBatteryWarning errorLog, TrackingUpdater trackingUpdater)
        {
            Guard.NotNull(errorLog, nameof(errorLog));
            Guard.NotNull(trackingUpdater, nameof(trackingUpdater));

            // The warning is added through the tracking updater to the series chosen by the
            // expression. A null update is treated as a failure rather than returned.
            return trackingUpdater.Update<LowBatteryWarnings, LowBatteryWarning, LowBatteryWarningSeries>(
                this,
                m => m.BatteryWarnings,
                errorLog) ?? throw new InvalidOperationException("The update of the battery warnings is null.");
        }
    }
}
