using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    /// <summary>
    /// Shown when the tracker belongs to someone else's dog, about which nothing can be said. OK
    /// ends the attach flow.
    /// </summary>
    public class PrivacyAlertPageModel : LocationPairingCancellablePageModel
    {
        public PrivacyAlertPageModel(IModalService modalService) : base(modalService)
        {
            OkCommand = new BaseCommand(async _ => await modalService.Pop());
        }

        public ICommand OkCommand { get; }
    }
}
