/*
 * Declares a status holder with a read-only PrefetchStatus, a ChangeStatus method, and an
 * OnStatusReportChanged event carrying StatusReportEventArgs.
 */
using System;

namespace AlviVel.Mobile.UI.Services.Gatekeeper
{
    public interface IGatekeeperStatusReporter
    {
        PrefetchStatus Status { get; }

        void ChangeStatus(PrefetchStatus status);

        event EventHandler<StatusReportEventArgs> OnStatusReportChanged;
    }
}
