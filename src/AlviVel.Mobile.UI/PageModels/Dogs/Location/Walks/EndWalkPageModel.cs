/*
 * Confirmation page for ending a dog's walk: confirming stops live tracking for the dog and pops
 * the modal. Cancel closes the page either as a modal or as a pushed page, depending on the flag
 * passed to Init.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.Interfaces;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks {
    public class EndWalkPageModel : AlviVelPageModel {

        private readonly IModalService _modalService;
        private readonly ILocationClientApi _locationClientApi;

        private Guid _dogId;
        private bool _pushedModally;
        
        public EndWalkPageModel(IModalService modalService, ILocationClientApi locationClientApi) {
            _modalService = modalService;
            _locationClientApi = locationClientApi;
            
            CancelCommand = new BaseCommand(async obj => {
                // Chooses the matching way to close, since the page may have been pushed on the
                // modal stack or on a navigation stack.
                if (_pushedModally) {
                    await _modalService.Pop(true);
                } else {
                    await this.PopPageAsync(true);
                }
            });

            ConfirmCommand = new BaseCommand((o) => ExecuteEndWalkCommand());
        }

        public void Init(Guid dogId, bool pushedModally) {
            _dogId = dogId;
            _pushedModally = pushedModally;
        }

        private async Task ExecuteEndWalkCommand() {
            await _locationClientApi.StopLiveTracking(_dogId);
            
            await _modalService.Pop(true);
        }

        public ICommand ConfirmCommand { get; }
    }
}
