using AlviVel.Common.Interfaces.Device;

namespace AlviVel.Mobile.Services.Messaging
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
            Destroying
        }

        /// <summary>
        /// <see cref="AppLifecycleMessage"/>
        /// </summary>
        public Status Result { get; set; }
    }
}
