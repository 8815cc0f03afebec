// Stands in for Xamarin.Essentials VersionTracking: versions come from the entry assembly, history is kept in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        private const string HistoryFileName = "versiontracking.json";
        private static readonly object Gate = new object();
        private static Tracked _tracked;

        /// <summary>
        /// Records this launch's version and build once per process; every member below calls it
        /// first, so reading a value before Track still sees this launch recorded.
        /// </summary>
        public static void Track() => Current();

        public static bool IsFirstLaunchEver => Current().IsFirstLaunchEver;

        public static bool IsFirstLaunchForCurrentVersion => Current().IsFirstLaunchForCurrentVersion;

        public static bool IsFirstLaunchForCurrentBuild => Current().IsFirstLaunchForCurrentBuild;

        /// <summary>"Major.Minor.Build" of the entry assembly, e.g. "1.4.2".</summary>
        public static string CurrentVersion => Current().CurrentVersion;

        /// <summary>The revision part of the entry assembly version, digits only, e.g. "0".</summary>
        public static string CurrentBuild => Current().CurrentBuild;

        /// <summary>The version recorded before the current one, or null when there is none.</summary>
        public static string PreviousVersion => Previous(Current().Versions, Current().CurrentVersion);

        public static string PreviousBuild => Previous(Current().Builds, Current().CurrentBuild);

        public static string FirstInstalledVersion => Current().Versions.FirstOrDefault();

        public static string FirstInstalledBuild => Current().Builds.FirstOrDefault();

        /// <summary>Every version launched on this device, oldest first.</summary>
        public static IEnumerable<string> VersionHistory => Current().Versions.ToArray();

        public static IEnumerable<string> BuildHistory => Current().Builds.ToArray();

        public static bool IsFirstLaunchForVersion(string version)
            => CurrentVersion == version && IsFirstLaunchForCurrentVersion;

        public static bool IsFirstLaunchForBuild(string build)
            => CurrentBuild == build && IsFirstLaunchForCurrentBuild;

        private static string Previous(List<string> history, string current)
        {
            var index = history.IndexOf(current);
            return index > 0 ? history[index - 1] : null;
        }

        private static Tracked Current()
        {
            lock (Gate)
            {
                return _tracked ??= Load();
            }
        }

        private static Tracked Load()
        {
            // With no entry assembly this stub reports 1.0.0 and build 0, while Essentials takes
            // both from the installed app package.
            var version = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);
            var currentVersion = $"{version.Major}.{version.Minor}.{Math.Max(version.Build, 0)}";
            var currentBuild = Math.Max(version.Revision, 0).ToString();

            var path = Path.Combine(FileSystem.AppDataDirectory, HistoryFileName);
            var history = File.Exists(path)
                ? JsonSerializer.Deserialize<History>(File.ReadAllText(path)) ?? new History()
                : new History();
            history.Versions ??= new List<string>();
            history.Builds ??= new List<string>();

            var tracked = new Tracked
            {
                CurrentVersion = currentVersion,
                CurrentBuild = currentBuild,
                IsFirstLaunchEver = history.Versions.Count == 0 && history.Builds.Count == 0,
                IsFirstLaunchForCurrentVersion = !history.Versions.Contains(currentVersion),
                IsFirstLaunchForCurrentBuild = !history.Builds.Contains(currentBuild),
                Versions = history.Versions,
                Builds = history.Builds
            };

            if (tracked.IsFirstLaunchForCurrentVersion)
                history.Versions.Add(currentVersion);
            if (tracked.IsFirstLaunchForCurrentBuild)
                history.Builds.Add(currentBuild);
            if (tracked.IsFirstLaunchForCurrentVersion || tracked.IsFirstLaunchForCurrentBuild)
                File.WriteAllText(path, JsonSerializer.Serialize(history));

            return tracked;
        }

        private sealed class History
        {
            public List<string> Versions { get; set; }

            public List<string> Builds { get; set; }
        }

        private sealed class Tracked
        {
            public string CurrentVersion { get; set; }

            public string CurrentBuild { get; set; }

            public bool IsFirstLaunchEver { get; set; }

            public bool IsFirstLaunchForCurrentVersion { get; set; }

            public bool IsFirstLaunchForCurrentBuild { get; set; }

            public List<string> Versions { get; set; }

            public List<string> Builds { get; set; }
        }
    }
}
