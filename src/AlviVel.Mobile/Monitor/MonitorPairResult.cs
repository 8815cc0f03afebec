/*
 * Pair result that adds the paired monitor's id and reference, and whether the pairing was hard.
 */
using System;

namespace AlviVel.Mobile.Monitor
{
    public class MonitorPairResult : BaseMonitorResult
    {
        public Guid? PairedMonitorIdRef { get; set; }

        public string PairedMonitorRef { get; set; }

        public bool IsHardPair { get; set; }
    }
}
