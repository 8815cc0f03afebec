/*
 * Takes zero or more platform and minimum version pairs as params, for example
 * IsCompatible((DevicePlatform.iOS, new Version(13, 0))).
 */
using System;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.FeatureLock
{
    public interface IOperatingSystemVersionCheckingService
    {
        bool IsCompatible(params (DevicePlatform platform, Version minimumVersion)[] minimumPlatformVersions);
    }
}
