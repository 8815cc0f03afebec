/*
 * Scan-code pairing page model used when camera permission is not granted. It adds nothing to its
 * base and only forwards the same services, so it differs from the scanner page by type alone.
 * That lets the switch from manual entry open it as a separate page.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Pages;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class CameraPermissionDeniedAttachCellularMonitorPageModel : ScanCodeAttachCellularMonitorPageModel
    {
        public CameraPermissionDeniedAttachCellularMonitorPageModel(
            IValvoLioerialNumberChecksumValidator valvoLioerialNumberChecksumValidator,
            IModalService modalService,
            IMainThreadInvoker mainThreadInvoker,
            IHapticFeedback hapticFeedback,
            IMessenger messenger,
            IDogMonitorService dogMonitorService,
            ILogger logger) : base(valvoLioerialNumberChecksumValidator, modalService, mainThreadInvoker, hapticFeedback, messenger, dogMonitorService, logger)
        {
        }
    }
}
