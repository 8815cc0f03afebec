/*
 * Decides whether the fallback compatibility view is needed by combining an operating system
 * version check with the hardware check. Either check failing turns the view on.
 */
using System;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.FeatureLock
{
    public class FetchViewCompatibilityChecker : IFetchViewCompatibilityChecker
    {
        private readonly IOperatingSystemVersionCheckingService _operatingSystemVersionCheckingService;
        private readonly IFetchHardwareCompatibiltyChecker _hardwareCompatibiltyChecker;

        public FetchViewCompatibilityChecker(IOperatingSystemVersionCheckingService operatingSystemVersionCheckingService,
            IFetchHardwareCompatibiltyChecker hardwareCompatibiltyChecker)
        {
            _operatingSystemVersionCheckingService = operatingSystemVersionCheckingService;
            _hardwareCompatibiltyChecker = hardwareCompatibiltyChecker;
        }

        public bool UseCompatibilityView()
        {
            // Only iOS is given a minimum, 13.0. With OperatingSystemVersionCheckingService, other
            // platforms pass the OS test, so only the hardware check decides for them.
            var isCompatible = _operatingSystemVersionCheckingService.IsCompatible((DevicePlatform.iOS, new Version(13, 0))) &&
                               _hardwareCompatibiltyChecker.IsCompatibile();
            
            return !isCompatible;
        }
    }
}
