using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    /// <summary>
    /// The owner scans the code on the tracker; the page hands each scanned code to HandleInput,
    /// which attaches or replaces through the same path as manual entry. Manual entry stays
    /// available for a code that will not scan.
    /// </summary>
    public class ScanCodeAttachCellularMonitorPageModel : AttachGpsPageModel
    {
        public ScanCodeAttachCellularMonitorPageModel(
            IValvoLioerialNumberChecksumValidator valvoLioerialNumberChecksumValidator,
            IModalService modalService,
            IMainThreadInvoker mainThreadInvoker,
            IHapticFeedback hapticFeedback,
            IMessenger messenger,
            IDogMonitorService dogMonitorService,
            ILogger logger) : base(modalService, hapticFeedback, mainThreadInvoker, valvoLioerialNumberChecksumValidator, logger, messenger, dogMonitorService)
        {
            ManualEntryCommand = new BaseCommand(async _ => await SwitchToManualEntry());

            // HandleInput later overwrites Title with the pairing status while attaching.
            Title = MonitorResources.ScanCodeTitle;
            Description = MonitorResources.ScanCodeInstructions;
        }

        public ICommand ManualEntryCommand { get => GetField<ICommand>(); set => SetField(value); }

        private async Task SwitchToManualEntry()
        {
            var manualEntryPage = this.GetPageAsNewInstance(typeof(ManualEntryAttachCellularMonitorPageModel));
            await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                await this.PushPageAsync(manualEntryPage, pm => ((ManualEntryAttachCellularMonitorPageModel)pm).Init(_dog, _isReplace), false));
        }
    }
}
