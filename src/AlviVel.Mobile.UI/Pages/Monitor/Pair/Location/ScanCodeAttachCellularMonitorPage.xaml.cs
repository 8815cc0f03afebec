/*
 * Hosts a ZXing camera scanner and passes each decoded text, after
 * ScannedTextManipulator.StripRedirectUrl, to the page model's HandleInput on the main thread. On
 * Android only, the constructor installs a custom camera resolution selector, which also scales
 * and rotates the view. Scanning and analysis run only while the page is showing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Location;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;

namespace AlviVel.Mobile.UI.Pages.Monitor.Pair.Location;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ScanCodeAttachCellularMonitorPage : OrangeNavWhiteContentBasePage<ScanCodeAttachCellularMonitorPageModel>
{
    public static BindableProperty SerialNumberScannedCommandProperty =
        BindablePropertyCreator.Create<ScanCodeAttachCellularMonitorPage, ICommand>(self => self.SerialNumberScannedCommand, null, BindingMode.OneWay);

    private readonly IMainThreadInvoker _mainThreadInvoker;

    public ScanCodeAttachCellularMonitorPage(IMainThreadInvoker mainThreadInvoker)
    {
        _mainThreadInvoker = mainThreadInvoker;
        InitializeComponent();

        // Only Android gets the custom options, so other platforms keep the scanner's default
        // resolution and orientation.
        if (Device.RuntimePlatform == Device.Android)
        {
            ScannerView.Options = new MobileBarcodeScanningOptions
            {
                CameraResolutionSelector = ResolutionSelector
            };
        }
    }

    /// <summary>
    /// Keeps resolutions whose width/height ratio is within 0.1 of the view's, then picks the one
    /// whose Height is closest to the view's Width. For a 400x800 view (ratio 0.5), 360x720
    /// qualifies with distance 320. Returns null if none qualify.
    /// </summary>
    private CameraResolution? ResolutionSelector(List<CameraResolution> availableresolutions)
    {
        CameraResolution? result = null;
        double aspectTolerance = 0.1;
        double screenAspectRatio = ScannerView.Width / ScannerView.Height;
        double screenWidth = ScannerView.Width;
        double smallestof = double.MaxValue;

        foreach (var r in availableresolutions)
        {
            if (Math.Abs(((double)r.Width) / r.Height - screenAspectRatio) > aspectTolerance)
                continue;

            if (Math.Abs(r.Height - screenWidth) < smallestof)
            {
                smallestof = Math.Abs(r.Height - screenWidth);
                result = r;
            }
        }

        // The view is scaled and rotated on every call, even when no resolution matched.
        double scalar = SadPatch.Width / ScannerView.Height;
        ScannerView.Scale = scalar;
        ScannerView.Rotation = 90;
        return result;
    }

    public ICommand SerialNumberScannedCommand
    {
        get => (ICommand) GetValue(SerialNumberScannedCommandProperty);
        set => SetValue(SerialNumberScannedCommandProperty, value);
    }

    private void ZXingScannerView_OnOnScanResult(Result result)
    {
        // HandleInput runs through the invoker on the main thread, not on the thread that raised
        // the scan event.
        _mainThreadInvoker.BeginInvokeOnMainThread(async () =>
        {
            await (BindingContext as ScanCodeAttachCellularMonitorPageModel)?.HandleInput(ScannedTextManipulator.StripRedirectUrl(result.Text));
        });
    }

    protected override void OnDisappearing()
    {
        // Stopping here and restarting in OnAppearing keeps the camera busy only while the page is
        // on screen.
        ScannerView.IsScanning = false;
        ScannerView.IsAnalyzing = false;
    }

    protected override void OnAppearing()
    {
        ScannerView.IsScanning = true;
        ScannerView.IsAnalyzing = true;
    }
}
