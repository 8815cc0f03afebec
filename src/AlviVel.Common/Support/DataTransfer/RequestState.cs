namespace AlviVel.Common.Support.DataTransfer
{
    /// <summary>
    /// A state enum for the file transfer.
    /// </summary>
    public enum RequestState
    {
        /// <summary>
        /// States of a transfer, from creation through to done or error.
        /// </summary>
        Created,
        Sent,
        Acknowledged,
        Received,
        Done,
        Error,
        Unknown
    }
}
