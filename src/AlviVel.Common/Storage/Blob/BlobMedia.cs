/*
 * Holds a blob's raw bytes together with its MIME content type; both are required and fixed at
 * construction, and the array reference is kept as passed rather than copied.
 */
using System;
using System.Net.Mime;

namespace AlviVel.Common.Storage.Blob {
    public class BlobMedia {
        public BlobMedia(byte[] content, ContentType contentType) {
            if (content == null) {
                throw new ArgumentNullException(nameof(content));
            }

            if (contentType == null) {
                throw new ArgumentNullException(nameof(contentType));
            }

            Content = content;
            ContentType = contentType;
        }

        public ContentType ContentType { get; }
        public byte[] Content { get; }
    }
}
