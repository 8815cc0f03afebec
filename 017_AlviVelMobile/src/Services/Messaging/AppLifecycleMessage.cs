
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
            Sleep,
            Offline,
            SubscriberChanged,
            DogPageAppeared,
            READY,
            RESUME,
            NotAuthenticated,
            FinalisingSlow,
            StartupFinishedSlow,
            ResumeFinishedSlow,
            ApplicationStart,
            ApplicationResume,
            ApplicationSleep,
            Backgrounded,
            WaitForReady,
            Login,
            Unknown,
            ResumeFromBackground,
            PasswordCheckSuccess,
            DetectedCultureChange,
            AppOutOfDate,
            Startup,
            HaveSent,
            Active,
            Resumed,
            Share,
            BackgroundToForeground,
            ForegroundToBackground,
            ResumeForegroundApplication,
            SuspendForegroundApplication,
            DidBecomeActive
        }

        /// <summary>
        /// <see cref="AppLifecycleMessage"/>
        /// </summary>
        public Status Result { get; set; }
    }
}
