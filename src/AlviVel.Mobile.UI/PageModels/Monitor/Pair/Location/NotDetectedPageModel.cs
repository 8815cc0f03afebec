/*
 * Page shown while a paired monitor has not yet been detected for the dog set by Init. Keep
 * waiting opens a new PairCompletePageModel for that dog and awaits its monitor info fetch inside
 * the init callback. Cancel opens ConnectionCancellationPageModel with this page as its parent,
 * and a third command shows an activation-incomplete explanation.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Explanatory;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class NotDetectedPageModel : LocationPairingCancellablePageModel
    {
        private Guid _dogId;

        public ICommand KeepWaitingCommand { get; }
        public ICommand ShowActivationIncompleteCommand { get; }

        public NotDetectedPageModel(IModalService modalService) : base(modalService)
        {
            KeepWaitingCommand = new BaseCommand(o => KeepWaiting());
            CancelCommand = new BaseCommand(o => ConfirmCancel());
            ShowActivationIncompleteCommand = new BaseCommand(o => ShowActivationIncomplete());
        }

        public void Init(Guid dogId)
        {
            _dogId = dogId;
        }

        async Task KeepWaiting()
        {
            var pairCompletePage = this.GetPageAsNewInstance(typeof(PairCompletePageModel));
            await this.PushPageAsync(pairCompletePage, async pm => 
            {
                var pairCompletePageModel = (PairCompletePageModel)pm;
                pairCompletePageModel.Init(_dogId);
                await pairCompletePageModel.GetMonitorInfo();
            }, false);
        }

        async Task ConfirmCancel()
        {
            await _modalService.Push<ConnectionCancellationPageModel>(pm =>
            {
                // No teardown is passed. This page is passed as the parent, so the dialog's
                // keep-waiting button can run KeepWaitingCommand here.
                pm.Init(null, this.ToMaybe());
            });
        }

        async Task ShowActivationIncomplete()
        {
            await _modalService.Push<ActivationIncompletePageModel>();
        }
    }
}
