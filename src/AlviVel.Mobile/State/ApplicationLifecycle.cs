using System;
using AlviVel.Mobile.Messaging;

namespace AlviVel.Mobile.State
{
    /// <summary>
    /// Tracks foreground state from lifecycle messages; it starts false until an Opening or Resuming
    /// message (the app's start and resume) arrives.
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
                // Opening and Resuming both mean visible; any status not listed leaves the flag
                // unchanged.
                case AppLifecycleMessage.Status.Resuming:
                case AppLifecycleMessage.Status.Opening:
                    Foregrounded = true;
                    break;
                case AppLifecycleMessage.Status.Closing:
                    Foregrounded = false;
                    break;
            }
        }

        public bool Foregrounded { get; private set; }
    }
}
