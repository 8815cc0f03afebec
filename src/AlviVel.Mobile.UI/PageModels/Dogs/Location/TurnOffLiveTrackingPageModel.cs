/*
 * Confirmation modal for stopping a dog's live tracking: confirm stops tracking for the dog given
 * to Init and closes the modal, while cancel just closes it.
 */
using System;
using System.Windows.Input;
using AlviVel.Mobile.Connections.API.Location;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Maybe;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location {
    public class TurnOffLiveTrackingPageModel : AlviVelPageModel {
        /// <summary>
        /// Stays Nothing until Init runs; confirming before that skips the stop call and only
        /// closes the modal.
        /// </summary>
        private Maybe<Guid> _dogId = Maybe<Guid>.Nothing;

        public TurnOffLiveTrackingPageModel(IModalService modalService, ILocationClientApi locationClientApi) {
            ConfirmCommand = new BaseCommand(async obj => {
                await _dogId.Do(async dogId => {
                    await locationClientApi.StopLiveTracking(dogId);
                });
                await modalService.Pop(true);
            });
            
            CancelCommand = new BaseCommand(obj => modalService.Pop(true));
        }

        public void Init(Guid dogId) {
            _dogId = dogId.ToMaybe();
        }

        public ICommand ConfirmCommand { get; }
    }
}
