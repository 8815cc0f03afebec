/*
 * Backs the how-it-works explanatory modal, whose only action closes it by popping the modal
 * through IModalService.
 */
using AlviVel.Mobile.UI.Services.Pages;
using System.Threading.Tasks;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory
{
    public class HowItWorksPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;

        public HowItWorksPageModel(IModalService modalService)
        {
            _modalService = modalService;
            
            // The command parameter is ignored, and executing the command runs Cancel.
            CancelCommand = new BaseCommand(t => Cancel());
        }

        private async Task Cancel()
        {
            await _modalService.Pop(true);
        }
    }
}
