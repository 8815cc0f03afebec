using System.Diagnostics;
using System.Reflection;

namespace AlviVel.PackArea.DataTransfer
{
    /// <summary>
    /// Static method class for looking up the current .net version.
    /// </summary>
    public static class VersionLookup
    {
        /// <summary>
        /// The current version of the .net dll or exe
        /// </summary>
        public static string CurrentVersion { get => FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion; }
    }
}
