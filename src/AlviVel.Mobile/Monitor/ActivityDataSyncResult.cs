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
        /// The activity data read from the monitor during the sync.
        /// </summary>
        public DataSeries DataSeries { get; set; }

        public StepSeries StepSeries { get; set; }
    }
}
