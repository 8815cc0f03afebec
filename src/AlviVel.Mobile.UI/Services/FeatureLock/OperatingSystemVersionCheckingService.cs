/*
 * Compares the running platform's version, fixed at construction, against per-platform minimums
 * supplied by the caller. A platform with no listed minimum counts as compatible.
 */
using System;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.FeatureLock
{
    public class OperatingSystemVersionCheckingService : IOperatingSystemVersionCheckingService
    {
        private readonly DevicePlatform _platform;
        private readonly Version _currentVersion;

        public OperatingSystemVersionCheckingService(DevicePlatform platform, Version currentVersion)
        {
            _platform = platform;
            _currentVersion = currentVersion;
        }
        
        public bool IsCompatible(params (DevicePlatform platform, Version minimumVersion)[] minimumPlatformVersions)
        {
            if (minimumPlatformVersions == null) throw new ArgumentNullException(nameof(minimumPlatformVersions));
            if (minimumPlatformVersions.Length == 0) throw new ArgumentException("Value cannot be an empty collection.", nameof(minimumPlatformVersions));
            
            // Only the first entry for the current platform is used; later duplicates are ignored.
            var maybePlatformVersion = minimumPlatformVersions.FirstMaybe(platformVersion => platformVersion.platform == _platform);
            
            // Example: iOS at 13.2 with (iOS, 13.0) gives true. Android with only an iOS entry
            // finds Nothing, which also gives true.
            return maybePlatformVersion.IsNothing() || _currentVersion.IsGreaterThanOrEqualTo(maybePlatformVersion.Value.minimumVersion);
        }
    }
}
