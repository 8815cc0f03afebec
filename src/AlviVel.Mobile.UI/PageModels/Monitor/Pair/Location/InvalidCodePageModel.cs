/*
 * Page shown when a serial number is rejected, either by the local checksum or by the server. Init
 * records the dog, the replace flag and whether typed entry was in use. TryAgain uses these to
 * reopen the matching entry page with the same dog and mode, and ContactUs hands off to the URL
 * service.
 */
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class InvalidCodePageModel : LocationPairingCancellablePageModel
    {
        Dog _dog;
        bool _replacing;
        bool _manualMode;
        IOpenUrlService _openUrlService;

        public ICommand TryAgainCommand { get; }
        public ICommand ContactUsCommand { get; }

        public InvalidCodePageModel(IModalService modalService, IOpenUrlService openUrlService) : base(modalService)
        {
            _openUrlService = openUrlService;
            TryAgainCommand = new BaseCommand(t => TryAgain());
            ContactUsCommand = new BaseCommand(t => ContactUs());
        }

        public void Init(Dog dog, bool replacing, bool manualMode)
        {
            _dog = dog;
            _replacing = replacing;
            _manualMode = manualMode;
        }

        async Task TryAgain()
        {
            // Manual mode picks the page: true returns to typed entry, and false returns to the
            // scanner. Both pages get the same dog and replace flag, so the retry repeats the same
            // request kind.
            if (_manualMode)
            {
                var locationPairPage = this.GetPageAsNewInstance(typeof(ManualEntryAttachCellularMonitorPageModel));
                await this.PushPageAsync(locationPairPage, pm => ((ManualEntryAttachCellularMonitorPageModel)pm).Init(_dog, _replacing), false);
            }
            else
            {
                var locationPairPage = this.GetPageAsNewInstance(typeof(ScanCodeAttachCellularMonitorPageModel));
                await this.PushPageAsync(locationPairPage, pm => ((ScanCodeAttachCellularMonitorPageModel)pm).Init(_dog, _replacing), false);
            }
        }

        async Task ContactUs()
        {
            await _openUrlService.GpsAttachFlowContactUs();
        }
    }
}
