/*
 * Modal page model with two commands. Cancel pops the modal. The open-activity command pops it and
 * then sends a message asking for the dog tabs to switch to Activity. CancelCommand is inherited;
 * OpenActivityTabCommand is declared here.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Services.Pages;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor
{
    public class FetchDataHasChangedPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;
        private readonly IMessenger _messenger;

        public FetchDataHasChangedPageModel(IModalService modalService, IMessenger messenger)
        {
            _modalService = modalService;
            _messenger = messenger;

            CancelCommand = BaseCommand.FromTask(_ => Cancel());
            OpenActivityTabCommand = BaseCommand.FromTask(_ => OpenActivityTab());
        }

        private async Task OpenActivityTab()
        {
            await _modalService.Pop(true);
            // Sent only after the pop's task completes, so the tab change is requested once the
            // modal is gone.
            _messenger.Send(new RequestDogTabPageChangeMessage(DogTabs.Activity));
        }

        private async Task Cancel()
        {
            await _modalService.Pop(true);
        }

        public ICommand OpenActivityTabCommand { get; set; }
    }
}
