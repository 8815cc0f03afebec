/*
 * Confirmation dialog for cancelling during location pairing, with options to keep waiting or to
 * cancel. Init supplies an optional teardown action and, when the dialog is opened from
 * NotDetectedPageModel, that page as its parent.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class ConnectionCancellationPageModel : LocationPairingCancellablePageModel
    {
        Action _parentTeardown;
        Maybe<NotDetectedPageModel> _notDetectedParent;

        public void Init(Action parentTeardown, Maybe<NotDetectedPageModel> notDetectedParent)
        {
            _notDetectedParent = notDetectedParent;
            _parentTeardown = parentTeardown;
        }

        public ConnectionCancellationPageModel(IModalService modalService) : base(modalService)
        {
            KeepWaitingCommand = new BaseCommand(async (o) => await KeepWaiting());
            CancelCommand = new BaseCommand(async (o) => await Cancel());
        }

        async Task KeepWaiting()
        {
            await _modalService.Pop();

            // The dialog closes first, then the parent's keep-waiting command runs. With no
            // parent, the button only closes the dialog.
            _notDetectedParent.Do(p => p.KeepWaitingCommand.Execute(null));
        }

        /// <summary>
        /// Runs the optional teardown, then pops twice, removing this dialog and the modal beneath
        /// it.
        /// </summary>
        async Task Cancel()
        {
            _parentTeardown?.Invoke();
            await _modalService.Pop();
            await _modalService.Pop();
        }

        public ICommand KeepWaitingCommand { get => GetField<ICommand>(); set => SetField(value); }
        public new ICommand CancelCommand { get => GetField<ICommand>(); set => SetField(value); }
    }
}
