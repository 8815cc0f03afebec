/*
 * Error page in location pairing. Its OK button runs an action supplied by Init. Its cancel button
 * opens ConnectionCancellationPageModel to confirm, instead of the base class's single pop.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    public class ConnectionErrorPageModel : LocationPairingCancellablePageModel
    {
        System.Action _okAction;

        public ConnectionErrorPageModel(IModalService modalService) : base(modalService)
        {
            OkCommand = new BaseCommand(o => Ok());
            CancelCommand = new BaseCommand(o => Cancel());
        }

        public void Init(System.Action okAction)
        {
            _okAction = okAction;
        }

        void Ok()
        {
            _okAction.Invoke();
        }

        void Cancel()
        {
            var confirmCancelPage = this.GetPageAsNewInstance(typeof(ConnectionCancellationPageModel));
            // The push is not awaited. The dialog gets no Init call, so its teardown and parent
            // stay empty.
            this.PushPageAsync(confirmCancelPage, null, false);
        }

        public ICommand OkCommand { get => GetField<ICommand>(); set => SetField(value); }
    }
}
