// Stand-in for the Android head's start options: what the command line of the headless start sets.
using System;
using System.IO;

namespace AlviVel.Mobile.Headless
{
    public static class HeadlessOptions
    {
        /// <summary>
        /// The folder that plays the device's app storage (databases, settings, files).
        /// </summary>
        public static string DataFolder { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "AlviVel.Headless");

        /// <summary>
        /// Reads the options; returns false (after printing why) when an argument is not understood.
        /// </summary>
        public static bool Parse(string[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    DataFolder = Path.GetFullPath(args[++i]);
                }
                else
                {
                    Console.Error.WriteLine($"unknown argument '{args[i]}'; usage: AlviVel.Mobile.Headless [--data <folder>]");
                    return false;
                }
            }

            Directory.CreateDirectory(DataFolder);
            // The app's own files under the local application data folder (LiteDB stores, images) go where the device keeps them: the data folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            return true;
        }
    }
}
