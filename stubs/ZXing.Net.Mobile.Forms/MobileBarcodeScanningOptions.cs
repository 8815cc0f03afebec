// Stand-in for ZXing.Net.Mobile (namespace ZXing.Mobile): settings of a barcode scan.
using System.Collections.Generic;

namespace ZXing.Mobile
{
    /// <summary>
    /// Picks the camera resolution to scan with from those the camera offers; null leaves the
    /// choice to the camera.
    /// </summary>
    public delegate CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions);

    public class MobileBarcodeScanningOptions
    {
        public CameraResolutionSelectorDelegate CameraResolutionSelector { get; set; }
    }
}
