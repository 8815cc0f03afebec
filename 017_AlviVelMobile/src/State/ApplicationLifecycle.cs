using System;
using AlviVel.Mobile.Messaging;

namespace AlviVel.Mobile.State
{
    /// <summary>
    /// Tracks foreground state from lifecycle messages; it starts false until a Start or Resume
    /// message arrives.
    /// </summary>
    public class ApplicationLifecycle : IApplicationLifecycle
    {
        public ApplicationLifecycle(IMessenger messenger)
        {
            messenger.Subscribe<AppLifecycleMessage>(this, OnAppLifecycleMessage);
        }

        private void OnAppLifecycleMessage(object sender, AppLifecycleMessage message)
        {
            switch (message.Result)
            {
                // Start and Resume both mean visible; any status not listed leaves the flag
                // unchanged.
                case AppLifecycleMessage.Status.Resume:
                case AppLifecycleMessage.Status.Start:
                    Foregrounded = true;
                    break;
                case AppLifecycleMessage.Status.Pause:
                    Foregrounded = false;
                    break;
            }
        }

        public bool Foregrounded { get; private set; }
    }
}
