// Stand-in for the Microsoft.Azure.Devices.Client package: a message is its body bytes.
namespace Microsoft.Azure.Devices.Client
{
    public class Message
    {
        private readonly byte[] _bytes;

        public Message(byte[] byteArray)
        {
            _bytes = byteArray ?? new byte[0];
        }

        /// <summary>
        /// Set on messages received from the hub; Complete and Reject name the message by it.
        /// </summary>
        internal string LockToken { get; set; }

        public byte[] GetBytes()
        {
            return _bytes;
        }
    }
}
