using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.Models;
using System.Collections.Generic;

namespace AlviVel.Mobile.Services.Messaging
{
    /// <summary>
    /// Carries activity and step blocks for a dog.
    /// </summary>
    public class ActivityMessage : IMessage
    {
        /// <summary>
        /// Source of the raw data fed in.
        /// </summary>
        public enum Source
        {
            /// <summary>
            /// Local database, hitherto synced to the API.
            /// </summary>
            Local,

            /// <summary>
            /// Remote API, discovered on request.
            /// </summary>
            Remote
        }

        /// <summary>
        /// Dog that these blocks are assigned to.
        /// </summary>
        public Dog Dog { get; set; }

        /// <summary>
        /// Where the data was fetched from.
        /// </summary>
        public Source From { get; set; }

        /// <summary>
        /// Activity blocks fed in.
        /// </summary>
        public List<ActivityBlock> Activity { get; set; }

        /// <summary>
        /// Steps to go to the back-end.
        /// </summary>
        public List<StepBlock> Steps { get; set; }
    }
}
