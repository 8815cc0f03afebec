/*
 * Immutable holder for a downloaded image: its id, its raw bytes and the content type taken from
 * the response headers.
 */
using System;

namespace AlviVel.Mobile.UI.Services.Images
{
    public class Image
    {
        public Image(Guid id, byte[] raw, string contentType)
        {
            Id = id;
            Raw = raw;
            ContentType = contentType;
        }

        public Guid Id { get; }

        public byte[] Raw { get; }

        public string ContentType { get; }
    }
}
