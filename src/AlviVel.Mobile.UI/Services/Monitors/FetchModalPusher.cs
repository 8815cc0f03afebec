/*
 * Opens the fetch page for a dog after handing the work to the Bluetooth prerequisite actioner.
 * The page opens either as a modal or pushed from a parent page model. Both entry points give
 * PushInner a pusher delegate. The initialiser passed to that delegate sets the dog on the page
 * model and captures it. Once pushing completes, the captured model starts its gatekeeper and
 * fetch.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Mobile.UI.PageModels.Monitor.Fetch;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Prerequisites;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.Monitors {
    public class FetchModalPusher : IFetchModalPusher {
        private readonly IBluetoothPrerequisiteActioner _prerequesitActioner;
        private readonly IModalService _modalService;

        public FetchModalPusher(
            IBluetoothPrerequisiteActioner prerequesitActioner,
            IModalService modalService) {
            _prerequesitActioner = prerequesitActioner;
            _modalService = modalService;
        }

        public async Task Push(Dog dog) {
            await PushInner(
                viewModelInitalisationAction => _modalService.Push<FetchPageModel>(viewModelInitalisationAction, true), dog);
        }

        public async Task PushToParent(IBasePageModel parent, Dog dog) {
            await PushInner(
                async initialiser => await parent.PushPageAsNewInstanceAsync<FetchPageModel>(initialiser, true), dog);
        }

        private async Task PushInner(
            Func<Action<FetchPageModel>, Task> pusher, Dog dog) {
            await _prerequesitActioner.PerformAction(async () => {
                // This stays null if the pusher never runs the initialiser, and then no fetch is
                // started.
                FetchPageModel fetchPageModel = null;
                await pusher(viewModel => {
                    viewModel.Initialise(dog);
                    fetchPageModel = viewModel;
                });
                if (fetchPageModel != null) {
                    await fetchPageModel.StartGatekeeperAndFetch();
                }
            });
        }
    }
}
