using System;

namespace AlviVel.Mobile.Services.State
{
    /// <summary>
    /// Application state pertaining to the Forms application.
    /// </summary>
    public class FormsApplicationLifecycle : IApplicationLifecycle
    {
        /// <summary>
        /// Subscribes to the lifecycle status changes of the Forms application.
        /// </summary>
        public FormsApplicationLifecycle(IFormsApplicationLifecycle application)
        {
            application.ApplicationLifecycleStatusChanged += ApplicationLifecycleStatusChanged;
        }

        private void ApplicationLifecycleStatusChanged(object sender, FormsApplicationLifecycleEventArgs e)
        {
            // Started and Resumed both mean foreground. Any new status value throws instead of
            // leaving the flag stale.
            switch (e.Status)
            {
                case FormsApplicationLifecycleStatus.Started:
                    Foregrounded = true;
                    break;
                case FormsApplicationLifecycleStatus.Resumed:
                    Foregrounded = true;
                    break;
                case FormsApplicationLifecycleStatus.Sleep:
                    Foregrounded = false;
                    break;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Whether the app is currently foregrounded.
        /// </summary>
        public bool Foregrounded { get; private set; }
    }
}
