/*
 * Lists every blob in an Azure blob container, optionally under a name prefix, and returns them as
 * one flat list. GetBlobs turns the optional prefix into a string. GetBlobsInternal then pages
 * through the container listing, descends into each virtual directory it meets, and logs each page
 * and blob at debug level.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage.Blob;
using AlviVel.Common.Logging;
using AlviVel.Common.Support.Naming;
using AlviVel.Maybe;

namespace AlviVel.Common.Storage.Blob {
    public class BlobContainerAdapter : IBlobContainer {
        private readonly CloudBlobContainer _blobContainer;
        private readonly ILogger _logger;

        public BlobContainerAdapter(CloudBlobContainer blobContainer, ILogger logger) {
            if (blobContainer == null) {
                throw new ArgumentNullException(nameof(blobContainer));
            }

            if (logger == null) {
                throw new ArgumentNullException(nameof(logger));
            }

            _blobContainer = blobContainer;
            _logger = logger;
        }
        
        /// <summary>
        /// An absent prefix becomes the empty string, which lists from the container root; a null
        /// Maybe itself is rejected.
        /// </summary>
        public async Task<IList<ICloudBlob>> GetBlobs(Maybe<NonEmptyString> prefix) {
            if (prefix == null) {
                throw new ArgumentNullException(nameof(prefix));
            }

            if (prefix.HasValue) {
                return await GetBlobsInternal(prefix.Value.Value);
            }
            return await GetBlobsInternal(string.Empty);
        }

        private async Task<IList<ICloudBlob>> GetBlobsInternal(string prefix) {
            BlobContinuationToken continuationToken = null;
            
            var blobList = new List<ICloudBlob>();
            
            // Pages are fetched until the service returns no continuation token; the first call
            // passes null to start from the beginning.
            do {
                var resultSegment = await _blobContainer.ListBlobsSegmentedAsync(prefix, continuationToken);
                _logger.Log(LogEntry.Debug(this, $"Getting Blobs from {_blobContainer.Name}/{prefix}"));

                foreach (var blobItem in resultSegment.Results) {
                    // A directory is expanded by recursing with its own prefix, so its subtree's
                    // blobs land where the directory stood: for a page holding directory "a/" then
                    // "b.png", the result is "a/x.png" followed by "b.png".
                    if (blobItem is CloudBlobDirectory dir) {
                        var blobs = await GetBlobsInternal(dir.Prefix);
                        blobList.AddRange(blobs);                        
                    } else {
                        _logger.Log(LogEntry.Debug(this, $"BlobItem {blobItem.StorageUri}"));
                        blobList.Add((ICloudBlob)blobItem);
                    }
                }
                
                continuationToken = resultSegment.ContinuationToken;
            } while (continuationToken != null);

            return blobList;
        }
    }
}
