/*
 * Forwards each status update to the callback given at construction, so whoever creates the
 * updater decides where statuses go.
 */
using System;

namespace AlviVel.Mobile.Monitor.Status
{
    public class StatusUpdater : IStatusUpdater
    {
        private readonly Action<Status> _callback;
        public StatusUpdater(Action<Status> callback)
        {
            _callback = callback;
        }

        public void UpdateStatus(Status status)
        {
            _callback.Invoke(status);
        }
    }
}
