/*
 * Downloads a whole blob into a byte array sized from its fetched length and pairs the bytes with
 * the blob's content type.
 */
using System;
using System.Net.Mime;
using System.Threading.Tasks;

using Microsoft.WindowsAzure.Storage.Blob;

namespace AlviVel.Common.Storage.Blob
{
    public class BlobMediaConverter : IAsyncConverter<WrappedCloudBlob, BlobMedia>
    {
        public async Task<BlobMedia> Convert(WrappedCloudBlob blob)
        {
            if (blob == null)
            {
                throw new ArgumentNullException(nameof(blob));
            }

            var buffer = new byte[await blob.Size()];
            await blob.DownloadToByteArray(buffer);

            // ContentType is read after Size has fetched the blob's attributes.
            return new BlobMedia(buffer, new ContentType(blob.ContentType));
        }
    }
}
