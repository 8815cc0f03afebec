/*
 * Message reporting a monitor outcome and what triggered it, optionally with the dog involved.
 */
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Messaging
{
    public class MonitorResultMessage : IMessage
    {
        /// <summary>
        /// Starts as Unknown from Default with no dog, so a sender only sets the values that apply.
        /// </summary>
        public MonitorResultMessage()
        {
            From = Trigger.Default;
            Result = Status.Unknown;

        }

        public Trigger From { get; set; }
        public Status Result { get; set; }
        public Dog Dog { get; set; }

        public enum Status
        {
            Paired,
            Synced,
            Erased,
            Cancelled,
            Error,
            Unknown
        }

        public enum Trigger
        {
            HistoryBar,
            Default
        }
    }
}
