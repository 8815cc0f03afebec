// Stand-in for Xam.Plugin.Media 4.x (namespace Plugin.Media.Abstractions): a photo taken or picked, as a file.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    public sealed class MediaFile : IDisposable
    {
        private bool _disposed;

        public MediaFile(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Where the photo's file is.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Opens the photo's file for reading; the caller disposes the stream.
        /// </summary>
        public Stream GetStream()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(MediaFile));
            }

            return File.OpenRead(Path);
        }

        /// <summary>
        /// Done with the photo; the file itself stays.
        /// </summary>
        public void Dispose() => _disposed = true;
    }
}
