/*
 * Puts System.IO directory operations behind IFileSystem and logs each directory creation at debug
 * level.
 */
using System.IO;
using AlviVel.Common.Logging;

namespace AlviVel.Mobile.UI.Services.FileSystem
{
    public class LocalFileSystem : IFileSystem
    {
        private readonly ILogger _logger;

        public LocalFileSystem(ILogger logger)
        {
            _logger = logger;
        }
        
        public void CreateDirectory(string path)
        {
            _logger.Log(LogEntry.Debug(this, "Creating Image Directory" + path));
            // Directory.CreateDirectory also creates missing parent folders and does nothing if
            // the directory already exists.
            Directory.CreateDirectory(path);
        }

        public string[] GetFileNamesFromSearchPattern(string path, string searchPattern) 
            => Directory.GetFiles(path, searchPattern);
    }
}
