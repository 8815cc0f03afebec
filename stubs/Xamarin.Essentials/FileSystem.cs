// Stands in for Xamarin.Essentials FileSystem: the app's folders are one data folder on this machine.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        private static readonly object Gate = new object();
        private static string _dataDirectory;

        /// <summary>The data folder; created on first use.</summary>
        public static string AppDataDirectory => DataDirectory();

        /// <summary>The same folder as AppDataDirectory.</summary>
        public static string CacheDirectory => DataDirectory();

        /// <summary>
        /// Lets the host choose the data folder before the app starts. Without it the folder is
        /// ALVIVEL_DATA when that variable is set, else LocalApplicationData/AlviVel.
        /// </summary>
        public static void SetDataDirectory(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new ArgumentException("A data folder path is needed.", nameof(path));

            lock (Gate)
            {
                _dataDirectory = Path.GetFullPath(path);
            }
        }

        private static string DataDirectory()
        {
            lock (Gate)
            {
                if (_dataDirectory == null)
                {
                    var fromEnvironment = Environment.GetEnvironmentVariable("ALVIVEL_DATA");
                    if (!string.IsNullOrWhiteSpace(fromEnvironment))
                    {
                        _dataDirectory = Path.GetFullPath(fromEnvironment);
                    }
                    else
                    {
                        var localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        if (string.IsNullOrEmpty(localData))
                            localData = Path.GetTempPath();
                        _dataDirectory = Path.Combine(localData, "AlviVel");
                    }
                }

                Directory.CreateDirectory(_dataDirectory);
                return _dataDirectory;
            }
        }
    }
}
