/*
 * Backs a modal shown when activation is incomplete. CancelCommand closes it by popping the modal
 * through IModalService, and ContactUsCommand hands off to IOpenUrlService.ContactUs.
 */
using AlviVel.Mobile.UI.Services.Pages;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory
{
    public class ActivationIncompletePageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;
        private readonly IOpenUrlService _openUrlService;

        public ActivationIncompletePageModel(
            IModalService modalService,
            IOpenUrlService openUrlService)
        {
            _modalService = modalService;
            _openUrlService = openUrlService;
            
            // Each command wraps an async method and ignores its parameter t, so a binding's
            // command parameter has no effect.
            ContactUsCommand = new BaseCommand(t => ContactUs());
            CancelCommand = new BaseCommand(t => Cancel());
        }

        private async Task Cancel()
        {
            // Passes true to Pop, the same argument the sibling explanatory page models use.
            await _modalService.Pop(true);
        }

        private async Task ContactUs()
        {
            await _openUrlService.ContactUs();
        }
        
        public ICommand ContactUsCommand { get; }
        
        public ICommand CancelCommand { get; }
    }
}
