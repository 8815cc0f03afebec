using AlviVel.Common.Time;

namespace AlviVel.Common.Legacy.Client.API
{
    /// <summary>
    /// The answer to a HEAD check. When the check itself failed, IsModified is true so the caller
    /// fetches again, and ErrorMessage says why.
    /// </summary>
    public class HeadResponse
    {
        public bool IsModified { get; set; }

        /// <summary>
        /// The server's Last-Modified time; Undefined when it was not given.
        /// </summary>
        public UtcTime LastModified { get; set; }

        public string ErrorMessage { get; set; }
    }
}
