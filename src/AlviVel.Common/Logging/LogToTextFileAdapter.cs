/*
 * Logs entries by appending them to a text file inside a folder that each adapter creates and
 * names after the UTC time at construction. ForTempDirectory places that folder under a named
 * subdirectory of the system temp path. Each entry that passes the level check is also echoed to
 * the console.
 */
using System;
using System.IO;
using AlviVel.Common.Time;

namespace AlviVel.Common.Logging
{
    public class LogToTextFileAdapter : LogToAdapterBase
    {
        private readonly string _fullPath;

        public static LogToTextFileAdapter ForTempDirectory(string subDirectoryName, string fileName, ITimeNow timeNow)
        {
            if (subDirectoryName == null)
            {
                throw new System.ArgumentNullException("subDirectoryName", "[NullGuard] subDirectoryName is null.");
            }
            if (fileName == null)
            {
                throw new System.ArgumentNullException("fileName", "[NullGuard] fileName is null.");
            }
            if (timeNow == null)
            {
                throw new System.ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }

            // Directory.CreateDirectory on the temp path and CreateSubdirectory both succeed
            // whether or not the folders already exist, so repeated calls reuse the same
            // subdirectory.
            LogToTextFileAdapter adapter = new LogToTextFileAdapter(
                Directory.CreateDirectory(Path.GetTempPath())
                    .CreateSubdirectory(subDirectoryName)
                , fileName, timeNow);
            
            if (adapter == null)
            {
                throw new System.InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.Logging.LogToTextFileAdapter AlviVel.Common.Logging.LogToTextFileAdapter::ForTempDirectory(System.String,System.String,AlviVel.Common.Time.ITimeNow)' is null.");
            }

            return adapter;
        }

        public LogToTextFileAdapter(DirectoryInfo directory, string fileName, ITimeNow timeNow)
            : base(timeNow, LogLevel.Debug)
        {
            if (directory == null)
            {
                throw new ArgumentNullException("directory", "[NullGuard] directory is null.");
            }
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName", "[NullGuard] fileName is null.");
            }
            if (timeNow == null)
            {
                throw new ArgumentNullException("timeNow", "[NullGuard] timeNow is null.");
            }
            // Colons are invalid in Windows folder names, so they are swapped for underscores; for
            // example, a time shown as 10:15:30 becomes 10_15_30.
            var subDirectory = directory.CreateSubdirectory(timeNow.UtcNow.ToString().Replace(':', '_'));
            _fullPath = Path.Combine(subDirectory.FullName, fileName);
        }

        public override void Send(LogEntry logEntry)
        {
            if (logEntry == null)
            {
				throw new System.ArgumentNullException("logEntry", "[NullGuard] logEntry is null.");
            }
            if (!ShouldLog(logEntry.Level))
            {
                return;
            }

            var now = _timeNow.UtcNow;
            // A newline is appended because AppendAllText writes the text exactly as given.
            var message = String.Format("{0}: {1}", now, logEntry) + Environment.NewLine;

			System.Console.WriteLine(message);
			
            // AppendAllText creates the file on the first write and opens and closes it on each
            // call.
            File.AppendAllText(_fullPath, message);
        }
    }
}
