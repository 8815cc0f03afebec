/*
 * Backs the lost-contact explanatory modal with two bound actions, in the same shape as the
 * activation-incomplete page model. CancelCommand closes the modal through IModalService, and
 * ContactUsCommand opens the contact route of IOpenUrlService.
 */
using AlviVel.Mobile.UI.Services.Pages;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory
{
    public class LostContactPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;
        private readonly IOpenUrlService _openUrlService;

        public LostContactPageModel(
            IModalService modalService,
            IOpenUrlService openUrlService)
        {
            _modalService = modalService;
            _openUrlService = openUrlService;
            
            // Both commands ignore their parameter t and await the private handlers below.
            CancelCommand = new BaseCommand(t => Cancel());
            ContactUsCommand = new BaseCommand(t => ContactUs());
        }

        private async Task Cancel()
        {
            await _modalService.Pop(true);
        }
        
        /// <summary>
        /// Nothing here inspects the outcome of ContactUs.
        /// </summary>
        private async Task ContactUs()
        {
            await _openUrlService.ContactUs();
        }
        
        public ICommand ContactUsCommand { get; }
        
        public ICommand CancelCommand { get; }
    }
}
