/*
 * Wraps an ICloudBlob behind virtual members, so subclasses can replace the size, content-type and
 * download calls.
 */
using System;
using System.Threading.Tasks;

using Microsoft.WindowsAzure.Storage.Blob;

namespace AlviVel.Common.Storage.Blob
{
    public class WrappedCloudBlob
    {
        private readonly ICloudBlob _cloudBlob;

        public WrappedCloudBlob(ICloudBlob cloudBlob)
        {
            if (cloudBlob == null)
            {
                throw new ArgumentNullException(nameof(cloudBlob));
            }
            _cloudBlob = cloudBlob;
        }

        /// <summary>
        /// Fetches attributes on every call before reading Length, so each call reaches the service
        /// and also refreshes ContentType.
        /// </summary>
        public virtual async Task<long>      Size()                          { await _cloudBlob.FetchAttributesAsync(); return _cloudBlob.Properties.Length; }
        /// <summary>
        /// Reads the cached properties, so it reflects the blob only after its attributes were
        /// fetched, for example by Size.
        /// </summary>
        public virtual         string        ContentType                     => _cloudBlob.Properties.ContentType                                           ?? throw new InvalidOperationException();
        public virtual         Task          DownloadToByteArray(byte[] mediaBytes)
        {
            if (mediaBytes == null)
            {
                throw new ArgumentNullException(nameof(mediaBytes));
            }

            return _cloudBlob.DownloadToByteArrayAsync(mediaBytes, 0);
        }
    }
}
