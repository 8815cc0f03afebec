namespace AlviVel.Common.LowBatteryWarnings
{
    using System.Collections.Generic;
    using AlviVel.Common.Collections;
    using AlviVel.Common.Support;

    /// <summary>
    ///     Low battery warning series.
    /// </summary>
    public class LowBatteryWarningSeries : TimeSeries<LowBatteryWarning, Occurrence<LowBatteryWarning>>
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="LowBatteryWarningSeries" /> class.
        /// </summary>
        public LowBatteryWarningSeries()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LowBatteryWarningSeries" /> class.
        /// </summary>
        /// <param name="lowBatteryWarnings">The low battery warnings.</param>
        public LowBatteryWarningSeries(IEnumerable<Occurrence<LowBatteryWarning>> lowBatteryWarnings)
            : base(lowBatteryWarnings)
        {
            // The base constructor has already received the sequence when this guard runs.
            Guard.NotNull(lowBatteryWarnings, nameof(lowBatteryWarnings));
        }
    }
}
