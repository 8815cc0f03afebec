/*
 * Holds the current prefetch status and raises OnStatusReportChanged with it on every ChangeStatus
 * call, even when the status is unchanged.
 */
using System;

namespace AlviVel.Mobile.UI.Services.Gatekeeper
{
    public class GatekeeperStatusReporter : IGatekeeperStatusReporter
    {
        public event EventHandler<StatusReportEventArgs> OnStatusReportChanged;
        public PrefetchStatus Status { get; private set; }

        public void ChangeStatus(PrefetchStatus status)
        {
            // Status is set before the event fires, so a handler that reads Status sees the new
            // value.
            Status = status;
            OnStatusReportChanged?.Invoke(this, new StatusReportEventArgs(Status));
        }
    }
    
    public class StatusReportEventArgs : EventArgs
    {
        public PrefetchStatus NewStatus { get; }
        
        public StatusReportEventArgs(PrefetchStatus newStatus)
        {
            NewStatus = newStatus;
        }
    }
}
