using System;

namespace AlviVel.Mobile.Services.State
{
    /// <summary>
    /// Event data for a change of the Forms application's lifecycle status.
    /// </summary>
    public class FormsApplicationLifecycleEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the event data for the given status.
        /// </summary>
        public FormsApplicationLifecycleEventArgs(FormsApplicationLifecycleStatus status)
        {
            // Status is fixed at construction; the private setter keeps handlers from changing it.
            Status = status;
        }

        /// <summary>
        /// The new lifecycle status.
        /// </summary>
        public FormsApplicationLifecycleStatus Status { private set; get; }
    }
}
