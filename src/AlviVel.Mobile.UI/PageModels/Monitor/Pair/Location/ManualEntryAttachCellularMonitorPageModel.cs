/*
 * Typed serial entry for attaching a location monitor. Submission is enabled only when the text is
 * exactly ten characters; the text is then passed to the base HandleInput for checking and
 * pairing. Switching to scanning first asks for camera permission, then opens either the scanner
 * page or its permission-denied variant, carrying over the dog and the replace flag.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class ManualEntryAttachCellularMonitorPageModel : AttachGpsPageModel
    {
        public ManualEntryAttachCellularMonitorPageModel(
            IValvoLioerialNumberChecksumValidator valvoLioerialNumberChecksumValidator,
            IModalService modalService,
            IMainThreadInvoker mainThreadInvoker,
            IHapticFeedback hapticFeedback,
            IMessenger messenger,
            IDogMonitorService dogMonitorService,
            ILogger logger) : base(modalService, hapticFeedback, mainThreadInvoker, valvoLioerialNumberChecksumValidator, logger, messenger, dogMonitorService)
        {
            SwitchToScanCodeCommand = new BaseCommand(async f => await SwitchToScanCode());
            SubmitManualEntryCommand = new BaseCommand(async f => await SubmitManualEntry(), CanExecuteManualEntrySubmission);

            // HandleInput later replaces this title with the pairing text.
            Title = MonitorResources.CodeManualEntryHeader;
            Description = MonitorResources.ManualCodeEntryInstructions;
        }

        public string ManualEntryText
        {
            get => GetField<string>(); 
            // Each text change raises CanExecuteChanged so the submit command re-checks its length
            // rule. The cast is needed because the property is typed as ICommand.
            set 
            { 
                SetField(value);
                ((BaseCommand)SubmitManualEntryCommand).RaiseCanExecuteChanged();
            } 
        }

        bool CanExecuteManualEntrySubmission()
        {
            // Null text gives a null length, which is never 10, so an empty field cannot submit.
            // Nine or eleven characters are refused and exactly ten are allowed; the checksum is
            // checked later.
            return ManualEntryText?.Length == 10;
        }

        public ICommand SubmitManualEntryCommand { get => GetField<ICommand>(); set => SetField(value); }
        public ICommand SwitchToScanCodeCommand { get => GetField<ICommand>(); set => SetField(value); }

        async Task SubmitManualEntry()
        {
            await HandleInput(ManualEntryText);
        }

        async Task SwitchToScanCode()
        {
            var permissionResult = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();

            // Any status other than Granted, such as Denied, opens the permission-denied page.
            if (permissionResult != PermissionStatus.Granted)
            {
                var locationPairPage = this.GetPageAsNewInstance(typeof(CameraPermissionDeniedAttachCellularMonitorPageModel));
                // Both branches push on the main thread through the invoker and await the push
                // there.
                await _mainThreadInvoker.InvokeOnMainThreadAsync(async () => await this.PushPageAsync(locationPairPage, pm => ((CameraPermissionDeniedAttachCellularMonitorPageModel)pm).Init(_dog, _isReplace), false));
            }
            else
            {
                var locationPairPage = this.GetPageAsNewInstance(typeof(ScanCodeAttachCellularMonitorPageModel));
                await _mainThreadInvoker.InvokeOnMainThreadAsync(async () => await this.PushPageAsync(locationPairPage, pm => ((ScanCodeAttachCellularMonitorPageModel)pm).Init(_dog, _isReplace), false));
            }
        }
    }
}
