using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Monitor
{
    /// <summary>
    /// Outcome of an activity sync together with the decoded series.
    /// </summary>
    public class ActivityDataSyncResult
    {
        public enum Status
        {
            Success,

            TimeOut,

            Failure,
        }

        public Status Result { get; set; }

        /// <summary>
        /// Not set by the shown code.
        /// </summary>
        public DataSeries DataSeries { get; set; }

        public StepSeries StepSeries { get; set; }
    }
}
