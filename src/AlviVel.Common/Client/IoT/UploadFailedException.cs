/*
 * Exception types for failed IoT Hub uploads: the base type wraps the underlying error with a
 * fixed message, and the generic subclass also carries the batch of items whose upload failed.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Common.Client.IoT
{
    public class UploadFailedException : Exception
    {
        public UploadFailedException(Exception initial) : base("IoT Upload Failed", initial)
        {
            if (initial == null) throw new ArgumentNullException(nameof(initial));
        }
    }

    public class UploadFailedException<T> : UploadFailedException
    {
        private readonly IList<T> _batch;

        public UploadFailedException(Exception initial, IList<T> batch) : base(initial)
        {
            if (initial == null) throw new ArgumentNullException(nameof(initial));
            if (batch == null) throw new ArgumentNullException(nameof(batch));
            _batch = batch;
        }

        /// <summary>
        /// Never null after construction, because the constructor rejects a null batch.
        /// </summary>
        public IList<T> FailedBatch => _batch ?? throw new InvalidOperationException("FailedBatch returns null unexpectedly");
    }
}
