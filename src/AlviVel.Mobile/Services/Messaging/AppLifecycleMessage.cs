
namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// For use with <see cref="IApplicationLifeCycle"/>.
    /// </summary>
    public class AppLifecycleMessage : IMessage
    {
        /// <summary>
        /// The statuses
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// User has requested that they want to sign out.
            /// </summary>
            SignOut,

            /// <summary>
            /// AppLifecycle has resumed.
            /// </summary>
            Resume,

            /// <summary>
            /// AppLifecycle has paused.
            /// </summary>
            Pause,

            /// <summary>
            /// AppLifecycle has started.
            /// </summary>
            Start,

            /// <summary>
            /// The user has been logged in.
            /// </summary>
            Authed,
            
            /// <summary>
            /// The application has been resumed authed.
            /// </summary>
            ReAuthed,

            /// <summary>
            /// The cloud is ready.
            /// </summary>
            Ready,

            /// <summary>
            /// User is/has verified.
            /// </summary>
            Verifying,

            /// <summary>
            /// Cleaning up was executed
            /// </summary>
            Destroying,

            Destroyed,
            Opening,
            Resuming,
            Closing,
            Offline,
            SubscriberChanged,
            DogPageAppeared,
            NotAuthenticated,
            Backgrounded,
            WaitForReady,
            Login,
            Unknown,
            PasswordCheckSuccess,
            DetectedCultureChange,
            AppOutOfDate,
            HaveSent,
            Share,

            // The app sends Opening, Resuming and Closing on start, resume and sleep; these other names
            // its listeners switch on stand for the same moments.
            Sleep = Closing,
            READY = DogPageAppeared, // sent by DogsTopTabbedPage.TriggerReadyMessage on the signed-in dogs page's first appearance
            RESUME = Resuming,
            FinalisingSlow = Closing,
            StartupFinishedSlow = Opening,
            ResumeFinishedSlow = Resuming,
            ApplicationStart = Opening,
            ApplicationResume = Resuming,
            ApplicationSleep = Closing,
            ResumeFromBackground = Resuming,
            Startup = Opening,
            Active = Resuming,
            Resumed = Resuming,
            BackgroundToForeground = Resuming,
            ForegroundToBackground = Closing,
            ResumeForegroundApplication = Resuming,
            SuspendForegroundApplication = Closing,
            DidBecomeActive = Resuming
        }

        /// <summary>
        /// <see cref="AppLifecycleMessage"/>
        /// </summary>
        public Status Result { get; set; }
    }
}
