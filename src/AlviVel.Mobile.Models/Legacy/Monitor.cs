/*
 * SQLite row linking a dog to a device, keyed by DogId, with addresses, sync times and a
 * connection key stored as a Guid but exchanged as six bytes.
 */
using System;
using System.Linq;
using SQLite;

namespace AlviVel.Mobile.Models.Legacy
{
    /// <summary>
    /// Monitor
    /// </summary>
    public class Monitor
    {
        private const int CONNECTION_KEY_LENGTH = 6;

        [PrimaryKey]
        public string DogId
        {
            get; set;
        }

        public string UserId
        {
            get; set;
        }

        public string LocalBda
        {
            get; set;
        }

        public string DeviceBda
        {
            get; set;
        }

        public Guid ConnectionKey
        {
            get; set;
        }

        [Ignore]
        public byte[] ConnectionKeyBytes
        {
            get
            {
                // Only the first six of the Guid's 16 bytes are returned, so a key written through
                // the setter reads back unchanged.
                return ConnectionKey.ToByteArray().Take(CONNECTION_KEY_LENGTH).ToArray();
            }
            set
            {
                // Bytes after the sixth stay zero; a value shorter than six bytes makes Array.Copy
                // throw, and a longer one is cut to six.
                var wholeValue = new byte[16];
                Array.Copy(value, wholeValue, CONNECTION_KEY_LENGTH);
                ConnectionKey = new Guid(wholeValue);
            }
        }

        public static byte[] NewConnectionKey() 
        {
            // Takes all four bytes of one Guid hash code and the first two of a second, giving a
            // six-byte key that fits ConnectionKeyBytes.
            byte[] connectionKeyByteArray1 = BitConverter.GetBytes(Guid.NewGuid().GetHashCode());
            byte[] connectionKeyByteArray2 = BitConverter.GetBytes(Guid.NewGuid().GetHashCode());
            return connectionKeyByteArray1.Concat(connectionKeyByteArray2.Take(2)).ToArray();
        }

        public DateTime Epoch
        {
            get; set;
        }

        public DateTime LastSyncTime
        {
            get; set;
        }

        public bool SettingsChanged
        {
            get; set;
        }

        public bool Deleted
        {
            get; set;
        }

        public DateTime UpdateTime
        {
            get; set;
        }
    }
}
