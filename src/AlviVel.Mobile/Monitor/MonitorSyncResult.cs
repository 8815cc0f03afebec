/*
 * Sync result that adds the totals of activity and step blocks to fetch.
 */
namespace AlviVel.Mobile.Monitor
{
    public class MonitorSyncResult : BaseMonitorResult
    {
        public int FetchActivityBlocksTotal { get; set; }

        public int FetchStepBlocksTotal { get; set; }
    }
}
