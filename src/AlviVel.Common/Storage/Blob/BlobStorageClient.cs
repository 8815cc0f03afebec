/*
 * Extends the storage SDK's CloudBlobClient to hand out containers wrapped in
 * BlobContainerAdapter, passing the client's logger to each adapter and logging every request.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;
using AlviVel.Common.Logging;

using System;

using static AlviVel.Common.Logging.LogData;

namespace AlviVel.Common.Storage.Blob
{
    public class BlobStorageClient: CloudBlobClient, IBlobStorageClient
    {
        /// <summary>
        /// Used both as the logged error text and as the ArgumentException message.
        /// </summary>
        public static readonly string EmptyContainerErrorMessage = "containerName is Empty";

        private readonly ILogger _logger;

        /// <summary>
        /// The base constructor receives uri and storageCredentials before the null checks below
        /// run.
        /// </summary>
        public BlobStorageClient(StorageUri uri, StorageCredentials storageCredentials, ILogger logger) : base(uri, storageCredentials)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            if (storageCredentials == null)
            {
                throw new ArgumentNullException(nameof(storageCredentials));
            }

            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            _logger = logger;
        }

        public IBlobContainer GetContainer(string containerName)
        {
            if (containerName == null)
            {
                throw new ArgumentNullException(nameof(containerName));
            }

            // Only the exact empty string is rejected; a whitespace-only name passes on to
            // GetContainerReference.
            if (containerName == String.Empty)
            {
                _logger.Log(LogEntry.Error(this, Create(EmptyContainerErrorMessage)));
                throw new ArgumentException(EmptyContainerErrorMessage);
            }

            _logger.Log(LogEntry.Debug(this, "Getting Container: " + containerName));

            // GetContainerReference builds a local reference without calling the service, so a
            // container that does not exist is not detected here.
            return new BlobContainerAdapter(GetContainerReference(containerName), _logger) ?? throw new InvalidOperationException();
        }
    }
}
