/*
 * Wraps an image file as a request body: the whole stream is read once at construction and kept as
 * a Base64 string with its content type and multipart flag. The From factory is the only way in,
 * and it rejects a null content type or stream.
 */
using System;
using System.IO;
using RestSharp.Extensions;

namespace AlviVel.Common.Client.Rest.Content
{
    public class ImageContentBody : IBody
    {
        private readonly string _contentType;
        private readonly string _content;
        public string ContentType => _contentType;
        public string Content => _content;
        public bool MultiPartData { get; }
        
        private ImageContentBody(string contentType, FileStream fileStream, bool multiPartData)
        {
            _contentType = contentType;
            var fileInBytes = fileStream.ReadAsBytes();
            // Base64 turns every 3 bytes into 4 characters, so a 300-byte image becomes a
            // 400-character string.
            _content = Convert.ToBase64String(fileInBytes);
            MultiPartData = multiPartData;
        }

        public static ImageContentBody From(string contentType, FileStream fileStream, bool multiPartData)
        {
            if (contentType == null) throw new ArgumentNullException(nameof(contentType));
            if (fileStream == null) throw new ArgumentNullException(nameof(fileStream));

            return new ImageContentBody(contentType, fileStream, multiPartData);
        }
    }
}
