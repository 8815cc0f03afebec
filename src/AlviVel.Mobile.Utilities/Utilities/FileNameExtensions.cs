using System.IO;

namespace AlviVel.Mobile.Utilities.Utilities
{
    public static class FileNameExtensions
    {
        /// <summary>
        /// Puts the marker just before the file extension when on is true, and takes it away when
        /// false: "dog.png" with "Selected" gives "dogSelected.png", and back. A name that is
        /// already as asked is returned unchanged.
        /// </summary>
        public static string ToggleFilenameMarker(this string fileName, bool on, string marker)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(marker))
            {
                return fileName;
            }

            var extension = Path.GetExtension(fileName);
            var name = fileName.Substring(0, fileName.Length - extension.Length);
            var hasMarker = name.EndsWith(marker);

            if (on && !hasMarker)
            {
                return name + marker + extension;
            }

            if (!on && hasMarker)
            {
                return name.Substring(0, name.Length - marker.Length) + extension;
            }

            return fileName;
        }
    }
}
