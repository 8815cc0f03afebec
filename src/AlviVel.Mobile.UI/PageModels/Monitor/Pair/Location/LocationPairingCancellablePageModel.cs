/*
 * Base for the pairing pages. Its default cancel action pops one modal, and subclasses reuse
 * `_modalService` and may replace CancelCommand.
 */
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public abstract class LocationPairingCancellablePageModel : AlviVelPageModel
    {
        protected readonly IModalService _modalService;

        public LocationPairingCancellablePageModel(IModalService modalService)
        {
            _modalService = modalService;
            CancelCommand = new BaseCommand(o => Cancel());
        }

        async Task Cancel()
        {
            await _modalService.Pop();
        }
    }
}
